/*
 * Checks MicrDecoder.Decode on whole lines by comparing validity, check type, errors and the
 * decoded fields. Fields flattens the field list into one string, so a single assertion covers
 * names, values, notes and their order. The fault theories also require exactly one error per
 * line.
 */
namespace MicrDecoder.Tests;

// ============================================================
//  MicrDecoder.Decode – US and Canadian rules, as btnDecode_Click calls it
// ============================================================

public class DecoderTests
{
    /// <summary>
    /// Each field reads Name=Value(Note), an empty note shows as (), and fields are joined with ";
    /// ".
    /// </summary>
    private static string Fields(MicrResult result) =>
        string.Join("; ", result.Fields.Select(f => $"{f.Name}={f.Value}({f.Note})"));

    // ----------------------------------------------------------
    //  US
    // ----------------------------------------------------------
    [Fact]
    public void PersonalLineWithTrailingCheckNumberDecodes()
    {
        // The spaces between fields are dropped before decoding, so they leave the result
        // unchanged.
        MicrResult result = MicrDecoder.Decode("|021000021|  123456789/ 1234", MicrCountry.US);

        Assert.Equal(MicrValidity.Valid, result.Validity);
        Assert.Equal(MicrCheckType.Personal, result.CheckType);
        Assert.Equal("Routing Number=021000021(check digit valid); " +
                     "Federal Reserve District=District 2 – New York(Federal Reserve Bank prefix); " +
                     "Account Number=123456789(); Check Number=1234(On-Us Field 2)", Fields(result));
    }

    [Fact]
    public void BusinessLineWithAmountDecodes()
    {
        // 221000025 sums to 3·2 + 7·(2+2) + (1+5) = 40 and passes the check digit. Prefix 22 minus
        // 20 gives the New York district as a thrift prefix, and 0000012500 reads $125.00.
        MicrResult result = MicrDecoder.Decode("001234/|221000025|0000012500$12-3456/", MicrCountry.US);

        Assert.Equal(MicrValidity.Valid, result.Validity);
        Assert.Equal(MicrCheckType.Business, result.CheckType);
        Assert.Equal("Serial / Check Number=001234(); Routing Number=221000025(check digit valid); " +
                     "Federal Reserve District=District 2 – New York(thrift institution prefix); " +
                     "Amount=0000012500($125.00); Account Number=12-3456()", Fields(result));
    }

    [Fact]
    public void PastedGlyphsNormaliseToTypedKeys()
    {
        MicrResult result = MicrDecoder.Decode("⑆021000021⑆ 123⑉456⑈ 1234", MicrCountry.US);

        Assert.Equal("|021000021|123-456/1234", result.RawNormalized);
        Assert.Equal("⑆021000021⑆123⑉456⑈1234", MicrSymbol.ToDisplay(result.RawNormalized));
    }

    /// <summary>
    /// The last column counts the fields listed before decoding stopped. It is 0 for a character or
    /// structure fault and 2 (routing and account) when the routing length or prefix fails. It is 3
    /// when only the check digit fails.
    /// </summary>
    [Theory]
    [InlineData("|021000021|12A4x/", "'A' 'x'", 0)]
    [InlineData("12//|021000021|123456/", "only a serial number and its on-us symbol", 0)]
    [InlineData("|021000021|123456", "on-us symbol ⑈ after the account number is missing", 0)]
    [InlineData("|0000012500$021000021|123456/", "Only digits may stand between the transit symbols", 0)]
    [InlineData("|021000021|0000012500$123456/", "only on a business check", 0)]
    [InlineData("|02100002|123456/", "exactly 9 digits; 8 found", 2)]
    [InlineData("|021000022|123456/", "last digit should be 1, not 2", 3)]
    [InlineData("|450000003|123456/", "Routing prefix 45", 2)]
    public void UsFaultIsReported(string line, string error, int fields)
    {
        MicrResult result = MicrDecoder.Decode(line, MicrCountry.US);

        Assert.Equal(MicrValidity.Invalid, result.Validity);
        // Assert.Single fails the test when the line raised more than one error.
        Assert.Contains(error, Assert.Single(result.Errors));
        Assert.Equal(fields, result.Fields.Count);
    }

    // ----------------------------------------------------------
    //  Canada
    // ----------------------------------------------------------
    [Fact]
    public void ProgramsCanadianExampleDecodes()
    {
        // Canadian decoding never sets the check type, so it stays NotDetected, and 004 is found
        // in the institution table.
        MicrResult result = MicrDecoder.Decode("/196/  |05402-004|  508372-8/", MicrCountry.Canada);

        Assert.Equal(MicrValidity.Valid, result.Validity);
        Assert.Equal(MicrCheckType.NotDetected, result.CheckType);
        Assert.Equal("Cheque (Serial) Number=196(); Transit (Branch) Number=05402(); " +
                     "Institution Number=004(Toronto-Dominion Bank); Account Number=508372-8()", Fields(result));
    }

    [Fact]
    public void InstitutionOutsideTheTableIsNoError()
    {
        // Fields[2] is the institution, because Canadian fields are always added in the same
        // order.
        MicrResult result = MicrDecoder.Decode("/196/|05402-999|508372-8/", MicrCountry.Canada);

        Assert.Equal(MicrValidity.Valid, result.Validity);
        Assert.Equal("not in the list of main institutions", result.Fields[2].Note);
    }

    /// <summary>
    /// Each line breaks just one rule. For example, 05402-0041 keeps a five-digit transit starting
    /// with 0 and fails only the 8-digit total.
    /// </summary>
    [Theory]
    [InlineData("/196/|05402-004|0000012500$508372-8/", "'$'")]
    [InlineData("/196/|05402004|508372-8/", "transit number, a dash ⑉ and the institution number")]
    [InlineData("/196/|05402-004|508372-8//", "closed by an on-us symbol")]
    [InlineData("/196/|15402-004|508372-8/", "5 digits starting with 0; 15402 found")]
    [InlineData("/196/|05402-0041|508372-8/", "8 digits in all; 9 found")]
    [InlineData("/123456789/|05402-004|508372-8/", "cheque number must be 1 to 8 digits; 9 found")]
    [InlineData("/196/|05402-004|50-83/", "account number must be 5 to 12 digits; 4 found")]
    public void CanadianFaultIsReported(string line, string error)
    {
        MicrResult result = MicrDecoder.Decode(line, MicrCountry.Canada);

        Assert.Equal(MicrValidity.Invalid, result.Validity);
        Assert.Contains(error, Assert.Single(result.Errors));
    }
}

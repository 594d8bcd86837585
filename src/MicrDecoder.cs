/*
 * Turns a typed or pasted MICR line into a MicrResult. Decode drops whitespace and maps glyphs to
 * keys, then the chosen country's decoder checks the characters, splits on transit symbols and
 * matches each segment's shape before it checks lengths, check digits and lookups. A character or
 * shape fault adds one error and returns before any field is added. After that point a failed
 * check adds its error and decoding goes on. Both decoders write straight into the result that
 * Decode created.
 */
using System.Text.RegularExpressions;

namespace MicrDecoder;

// ============================================================
//  MicrDecoder – validates and decodes a US (ANSI X9.27 / E-13B) or Canadian
//  (CPA Standard 006) MICR line, read in its keyboard form (| / $ -)
// ============================================================

internal static class MicrDecoder
{
    /// <summary>
    /// Indexed by district number minus one, so District 1 is Boston. The prefix switch only passes
    /// 1 to 12, which keeps the index in range.
    /// </summary>
    private static readonly string[] DistrictCities =
    {
        "Boston", "New York", "Philadelphia", "Cleveland", "Richmond", "Atlanta",
        "Chicago", "St. Louis", "Minneapolis", "Kansas City", "Dallas", "San Francisco",
    };

    /// <summary>
    /// Keyed by the three-digit code with its leading zeros. A code missing here only changes the
    /// field's note and never adds an error.
    /// </summary>
    private static readonly Dictionary<string, string> Institutions = new()
    {
        ["001"] = "Bank of Montreal",
        ["002"] = "Bank of Nova Scotia",
        ["003"] = "Royal Bank of Canada",
        ["004"] = "Toronto-Dominion Bank",
        ["006"] = "National Bank of Canada",
        ["010"] = "Canadian Imperial Bank of Commerce",
        ["016"] = "HSBC Bank Canada",
        ["030"] = "Canadian Western Bank",
        ["039"] = "Laurentian Bank of Canada",
        ["219"] = "ATB Financial",
        ["614"] = "Tangerine",
        ["815"] = "Desjardins",
        ["828"] = "Central 1 Credit Union",
    };

    // ----------------------------------------------------------
    //  Entry point – the country is the one chosen, never detected
    // ----------------------------------------------------------
    public static MicrResult Decode(string input, MicrCountry country)
    {
        // Spaces only separate fields on paper, and a pasted line's glyphs become the keys the
        // user types, so both spellings of a line decode alike.
        string line = MicrSymbol.ToKeys(new string(input.Where(c => !char.IsWhiteSpace(c)).ToArray()));
        // RawNormalized is set before any check, so even a line that fails at once carries its key
        // form.
        var result = new MicrResult { Country = country, RawNormalized = line };
        if (country == MicrCountry.US)
            DecodeUS(line, result);
        else
            DecodeCanada(line, result);
        return result;
    }

    // Names each character outside digits and the allowed symbols; nothing after this check can
    // read a line that has one.
    private static bool CheckCharacters(string line, string symbols, MicrResult result)
    {
        // Distinct keeps each bad character's first appearance in line order, so "12A4x/" is
        // reported as 'A' 'x'. Whitespace is already gone here, and a pasted ⑇ reaches this check
        // as '$'.
        var bad = line.Where(c => c is < '0' or > '9' && symbols.IndexOf(c) < 0).Distinct().ToList();
        if (bad.Count > 0)
            result.Errors.Add($"Characters not allowed: {string.Join(" ", bad.Select(c => $"'{c}'"))}. " +
                              $"Only digits and {string.Join(" ", MicrSymbol.ToDisplay(symbols).ToCharArray())} may be used.");
        return bad.Count == 0;
    }

    /// <summary>
    /// The + rejects the empty string. \d would also match non-ASCII digits, but CheckCharacters
    /// has already limited the line to 0–9.
    /// </summary>
    private static bool IsDigits(string text) => Regex.IsMatch(text, @"^\d+$");

    // Digits with dashes between them only, as an account number is written.
    private static bool IsDashedDigits(string text) => Regex.IsMatch(text, @"^\d+(-\d+)*$");

    // ----------------------------------------------------------
    //  US – [SSSSSS/] |RRRRRRRRR| [NNNNN$] AAAAAAAAAA/ [CCCC]
    // ----------------------------------------------------------
    private static void DecodeUS(string line, MicrResult result)
    {
        if (!CheckCharacters(line, "|/$-", result)) return;

        // ---- Structure ----
        string[] parts = line.Split('|');
        // Two transit symbols give exactly three parts, and the message counts parts minus one: a
        // line with none reports "0 found", and "|0210|00021|" reports 3.
        if (parts.Length != 3)
        {
            result.Errors.Add($"The routing number must stand between two transit symbols ⑆; {parts.Length - 1} found.");
            return;
        }
        string serial = "", routing = parts[1], amount = "", rest = parts[2];
        if (parts[0].Length > 0)
        {
            if (!Regex.IsMatch(parts[0], @"^\d+/$"))
            {
                result.Errors.Add("Before the transit field only a serial number and its on-us symbol ⑈ may stand.");
                return;
            }
            serial = parts[0].TrimEnd('/');
        }
        if (routing.Length > 0 && !IsDigits(routing))
        {
            result.Errors.Add("Only digits may stand between the transit symbols ⑆.");
            return;
        }
        // Only the first amount symbol splits the field, so a second '$' stays in rest and fails
        // the account or check-number test. A '$' right after the transit field leaves an empty
        // amount, which fails IsDigits.
        int amountEnd = rest.IndexOf('$');
        if (amountEnd >= 0)
        {
            amount = rest.Substring(0, amountEnd);
            rest = rest.Substring(amountEnd + 1);
            if (!IsDigits(amount))
            {
                result.Errors.Add("The amount must be digits right after the transit field, closed by one amount symbol ⑇.");
                return;
            }
            if (serial.Length == 0)
            {
                result.Errors.Add("An amount stands only on a business check, whose serial number comes before the transit field.");
                return;
            }
        }
        // The first on-us symbol ends the account number and everything after it is the optional
        // check number, so a second '/' makes that part fail the digit test.
        int onUs = rest.IndexOf('/');
        if (onUs < 0)
        {
            result.Errors.Add("The on-us symbol ⑈ after the account number is missing.");
            return;
        }
        string account = rest.Substring(0, onUs), check = rest.Substring(onUs + 1);
        if (!IsDashedDigits(account))
        {
            result.Errors.Add("The account number before the on-us symbol ⑈ must be digits, with dashes ⑉ only between them.");
            return;
        }
        if (check.Length > 0 && !IsDigits(check))
        {
            result.Errors.Add("Only a check number of digits may follow the account's on-us symbol ⑈.");
            return;
        }

        // ---- Check type, then the fields in line order ----
        result.CheckType = serial.Length > 0 ? MicrCheckType.Business : MicrCheckType.Personal;
        // CheckType is set only after the structure passes, so the returns above leave it
        // NotDetected. A serial, when present, becomes the first field.
        if (serial.Length > 0)
            result.Fields.Add(new MicrField("Serial / Check Number", serial));

        // A wrong length still lists the routing number with a note, but it skips the check digit
        // and the district. "|02100002|123456/" therefore yields two fields: routing and account.
        if (routing.Length != 9)
        {
            result.Errors.Add($"The routing number must be exactly 9 digits; {routing.Length} found.");
            result.Fields.Add(new MicrField("Routing Number", routing, "not 9 digits"));
        }
        else
        {
            // ABA weights 3 7 1 repeat over the nine digits; the weighted sum must be a multiple of 10.
            int[] d = routing.Select(c => c - '0').ToArray();
            // For 021000021: 3·(0+0+0) + 7·(2+0+2) + (1+0+1) = 30, a multiple of 10, so it passes.
            int sum = 3 * (d[0] + d[3] + d[6]) + 7 * (d[1] + d[4] + d[7]) + d[2] + d[5] + d[8];
            // The expected digit brings the weighted sum of the first eight digits to a multiple
            // of 10, and the outer % 10 turns 10 into 0. For 021000022 that sum is 29, so the
            // digit should be 1.
            if (sum % 10 != 0)
                result.Errors.Add($"Routing number {routing} fails the ABA check digit: its last digit should be {(10 - (sum - d[8]) % 10) % 10}, not {d[8]}.");
            result.Fields.Add(new MicrField("Routing Number", routing, sum % 10 == 0 ? "check digit valid" : "check digit invalid"));

            // The first two digits pick the district. 02 gives district 2 directly, 22 gives it
            // after subtracting 20 and 62 after subtracting 60, and all three name New York. 45
            // matches no arm, so it adds an error and no district field.
            int prefix = d[0] * 10 + d[1];
            (string District, string Kind)? reserve = prefix switch
            {
                0 => ("US Government", "US Government prefix"),
                >= 1 and <= 12 => (District(prefix), "Federal Reserve Bank prefix"),
                >= 21 and <= 32 => (District(prefix - 20), "thrift institution prefix"),
                >= 61 and <= 72 => (District(prefix - 60), "electronic transaction prefix"),
                80 => ("Traveller's cheques", "traveller's cheque prefix"),
                _ => null,
            };
            if (reserve is null)
                result.Errors.Add($"Routing prefix {routing.Substring(0, 2)} is no Federal Reserve prefix (00, 01–12, 21–32, 61–72 or 80).");
            else
                result.Fields.Add(new MicrField("Federal Reserve District", reserve.Value.District, reserve.Value.Kind));
        }

        if (amount.Length > 0)
        {
            // The amount field holds cents.
            string cents = amount.TrimStart('0').PadLeft(3, '0');
            // Leading zeros are dropped, and padding to three digits keeps at least one dollar
            // digit. 0000012500 becomes $125.00, 0000000005 becomes 005 and then $0.05, and all
            // zeros give $0.00.
            result.Fields.Add(new MicrField("Amount", amount, $"${cents.Substring(0, cents.Length - 2)}.{cents.Substring(cents.Length - 2)}"));
        }
        result.Fields.Add(new MicrField("Account Number", account));
        if (check.Length > 0)
            result.Fields.Add(new MicrField("Check Number", check, "On-Us Field 2"));
    }

    private static string District(int number) => $"District {number} – {DistrictCities[number - 1]}";

    // ----------------------------------------------------------
    //  Canada – /SERIAL/ |TTTTT-III| ACCOUNT/
    // ----------------------------------------------------------
    private static void DecodeCanada(string line, MicrResult result)
    {
        // The Canadian line has no amount field, so '$' is named as a bad character.
        if (!CheckCharacters(line, "|/-", result)) return;

        // ---- Structure ----
        string[] parts = line.Split('|');
        // Each segment's shape is tested in line order and only the first failure is reported.
        // Exactly one dash must split the transit field, and the account must end in a single
        // on-us symbol.
        string? fault =
            parts.Length != 3 ? $"The transit field must stand between two transit symbols ⑆; {parts.Length - 1} found." :
            !Regex.IsMatch(parts[0], @"^/\d+/$") ? "The cheque number must stand between two on-us symbols ⑈ before the transit field." :
            !Regex.IsMatch(parts[1], @"^\d+-\d+$") ? "The transit field must be the transit number, a dash ⑉ and the institution number (0TTTT-III)." :
            !Regex.IsMatch(parts[2], @"^\d+(-\d+)*/$") ? "The account number after the transit field must be digits, with dashes ⑉ only between them, closed by an on-us symbol ⑈." :
            null;
        if (fault is not null)
        {
            result.Errors.Add(fault);
            return;
        }
        string serial = parts[0].Trim('/'), account = parts[2].TrimEnd('/');
        string transit = parts[1].Substring(0, parts[1].IndexOf('-'));
        string block = parts[1].Replace("-", "");
        // The institution is the last three digits of the joined block, not the text after the
        // dash: "05402-0041" gives block 054020041 and institution 041. Math.Max keeps Substring
        // in range for a short block, so "1-2" yields "12".
        string institution = block.Substring(Math.Max(0, block.Length - 3));

        // ---- Checks ----
        if (transit.Length != 5 || transit[0] != '0')
            result.Errors.Add($"The transit number must be 5 digits starting with 0; {transit} found.");
        // These checks do not stop at the first failure, so "15402-0041" would add both the
        // transit error and the 8-digit error.
        if (block.Length != 8)
            result.Errors.Add($"The transit and institution numbers must be 8 digits in all; {block.Length} found.");
        if (serial.Length > 8)
            result.Errors.Add($"The cheque number must be 1 to 8 digits; {serial.Length} found.");
        // Dashes are not counted, so "508372-8" has 7 digits.
        int accountDigits = account.Count(c => c != '-');
        if (accountDigits is < 5 or > 12)
            result.Errors.Add($"The account number must be 5 to 12 digits; {accountDigits} found.");

        // All four fields are added in line order even when a check above failed. The Canadian
        // path never sets CheckType.
        result.Fields.Add(new MicrField("Cheque (Serial) Number", serial));
        result.Fields.Add(new MicrField("Transit (Branch) Number", transit));
        result.Fields.Add(new MicrField("Institution Number", institution,
            Institutions.TryGetValue(institution, out string? name) ? name : "not in the list of main institutions"));
        result.Fields.Add(new MicrField("Account Number", account));
    }
}

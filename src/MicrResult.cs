namespace MicrDecoder;

// ============================================================
//  MicrResult – what MicrDecoder.Decode found in one MICR line
// ============================================================

internal enum MicrCountry { US, Canada }

internal enum MicrValidity { Valid, Invalid }

// NotDetected is first so a result whose structure failed keeps it without being set.
internal enum MicrCheckType { NotDetected, Personal, Business }

// Value holds only what a user would paste; Note is the explanation shown beside it.
internal sealed record MicrField(string Name, string Value, string Note = "");

internal sealed class MicrResult
{
    public MicrCountry Country { get; init; }
    public MicrCheckType CheckType { get; set; }

    // The line in keyboard form (| / $ -), whitespace dropped.
    public string RawNormalized { get; init; } = "";

    // In line order.
    public List<MicrField> Fields { get; } = new();
    public List<string> Errors { get; } = new();

    // Each failed check adds one error, so a line is valid exactly when none was added.
    public MicrValidity Validity => Errors.Count == 0 ? MicrValidity.Valid : MicrValidity.Invalid;
}

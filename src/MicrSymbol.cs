namespace MicrDecoder;

// ============================================================
//  MicrSymbol – the four E-13B symbols and the keys typed for them
// ============================================================

internal static class MicrSymbol
{
    // Transit ⑆ |, On-Us ⑈ /, Amount ⑇ $, Dash ⑉ -: each glyph stands at the same index as its key.
    private const string GlyphChars = "⑆⑈⑇⑉";
    private const string KeyChars = "|/$-";

    // Keyboard form: each glyph that a pasted line may hold becomes the key the user is told to type.
    public static string ToKeys(string text) => Map(text, GlyphChars, KeyChars);

    // Display form: each key becomes the glyph printed on the cheque.
    public static string ToDisplay(string text) => Map(text, KeyChars, GlyphChars);

    private static string Map(string text, string from, string to) =>
        new(text.Select(c => from.IndexOf(c) is var i and >= 0 ? to[i] : c).ToArray());
}

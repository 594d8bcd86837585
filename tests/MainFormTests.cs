/*
 * Drives a shown MainForm through its private controls and handlers, reached by reflection by
 * name, and checks what each action leaves on screen or on the clipboard. xUnit creates a new
 * instance for each test, so every test gets its own form, shown and pumped once in the
 * constructor and disposed at the end. The assembly attribute runs the tests one at a time.
 */
using System.Reflection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MicrDecoder.Tests;

// ============================================================
//  MainForm – each job driven through the shown window (under Xvfb)
// ============================================================

public sealed class MainFormTests : IDisposable
{
    private readonly MainForm form = new();

    public MainFormTests()
    {
        form.Show();
        // Runs the pattern display that HandleCreated queues.
        Application.DoEvents();
    }

    public void Dispose() => form.Dispose();

    /// <summary>
    /// GetField returns null for an unknown name, so a renamed MainForm field makes these helpers
    /// throw NullReferenceException instead of failing an assertion.
    /// </summary>
    private T Get<T>(string name) =>
        (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(form)!;

    /// <summary>
    /// An exception thrown inside the invoked method arrives wrapped in TargetInvocationException.
    /// </summary>
    private object? Call(string method, params object[] args) =>
        typeof(MainForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(form, args);

    private TextBox Input => Get<TextBox>("txtMicr");
    private Panel Results => Get<Panel>("panelResult");

    [Fact]
    public void StartShowsUsPatterns()
    {
        Assert.StartsWith("US MICR patterns", Get<Label>("lblPatternTitle").Text);
        Assert.StartsWith("Personal:", Get<RichTextBox>("txtPatterns").Text);
    }

    [Fact]
    public void CountrySwitchChangesPatternsAndHidesResults()
    {
        // Decoding first makes the results panel visible, so the assertion after the switch shows
        // that changing country hides it.
        Input.Text = "|021000021|123456789/";
        Get<Button>("btnDecode").PerformClick();

        // Setting Checked raises CheckedChanged at once, so the labels can be read straight after.
        Get<RadioButton>("rbCanadian").Checked = true;
        Assert.False(Results.Visible);
        Assert.StartsWith("Canadian MICR pattern", Get<Label>("lblPatternTitle").Text);
        Assert.Contains("0TTTT-III", Get<RichTextBox>("txtPatterns").Text);
        Assert.Contains("CPA 006", Get<Label>("lblValidationChecks").Text);

        Get<RadioButton>("rbUS").Checked = true;
        Assert.StartsWith("US MICR patterns", Get<Label>("lblPatternTitle").Text);
        Assert.Contains("ABA routing", Get<Label>("lblValidationChecks").Text);
    }

    [Fact]
    public void DecodingBlankInputAsksForALine()
    {
        // The valid decode fills the labels first, so the asserts below show that a blank line
        // clears them.
        Input.Text = "|021000021|123456789/";
        Get<Button>("btnDecode").PerformClick();
        Input.Text = "   ";
        Get<Button>("btnDecode").PerformClick();

        Assert.True(Results.Visible);
        Assert.Equal("Please enter a MICR line before decoding.", Get<Label>("lblValidity").Text);
        Assert.Empty(Get<DataGridView>("gridFields").Rows);
        Assert.False(Get<Panel>("panelErrors").Visible);
        // Nothing of the earlier decode stays beside the error.
        Assert.Equal("", Get<Label>("lblCountry").Text);
        Assert.Equal("", Get<Label>("lblCheckType").Text);
        Assert.Equal("", Get<Label>("lblNormalized").Text);
    }

    [Fact]
    public void EnterInTheInputDecodesAndShowsFields()
    {
        Input.Text = "|021000021|123456789/1234";
        // The input gets focus and the queue is pumped before ProcessCmdKey is called directly
        // with an empty Message and the Enter key, which must report the key handled.
        Input.Focus();
        Application.DoEvents();

        Assert.True((bool)Call("ProcessCmdKey", new Message(), Keys.Enter)!);
        Assert.True(Results.Visible);
        Assert.Contains("VALID", Get<Label>("lblValidity").Text);
        Assert.Equal("Personal cheque", Get<Label>("lblCheckType").Text);
        // The normalised label shows the display form, with glyphs in place of the typed keys.
        Assert.Equal("Normalised:  ⑆021000021⑆123456789⑈1234", Get<Label>("lblNormalized").Text);
        // The value cell holds the value followed by spaces and its note in brackets.
        Assert.Equal("021000021     (check digit valid)", Get<DataGridView>("gridFields").Rows[0].Cells["colValue"].Value);
    }

    [Fact]
    public void InvalidLineShowsItsErrors()
    {
        Input.Text = "|021000022|123456789/";
        Get<Button>("btnDecode").PerformClick();

        Assert.Contains("INVALID", Get<Label>("lblValidity").Text);
        Assert.True(Get<Panel>("panelErrors").Visible);
        Assert.Contains("last digit should be 1", Get<RichTextBox>("txtErrors").Text);
    }

    [Fact]
    public void ClearEmptiesInputAndHidesResults()
    {
        Input.Text = "|021000021|123456789/";
        Get<Button>("btnDecode").PerformClick();
        Get<Button>("btnClear").PerformClick();

        Assert.Equal("", Input.Text);
        Assert.False(Results.Visible);
    }

    [Fact]
    public void SymbolButtonReplacesSelectionAndMovesCaret()
    {
        Input.Text = "12345678";
        // Select(2, 3) covers "345", and the transit key replaces it to give "12|678". The caret
        // lands at 3, just after the inserted symbol.
        Input.Select(2, 3);
        Get<Button>("btnSymTransit").PerformClick();

        Assert.Equal("12|678", Input.Text);
        Assert.Equal(3, Input.SelectionStart);
    }

    [Fact]
    public void KeyFilterLetsMicrKeysThrough()
    {
        // A digit, each symbol key and the space must pass with Handled left false, while a letter
        // is swallowed.
        foreach (char key in "7|/$- ")
        {
            var allowed = new KeyPressEventArgs(key);
            Call("txtMicr_KeyPress", Input, allowed);
            Assert.False(allowed.Handled);
        }
        var letter = new KeyPressEventArgs('a');
        Call("txtMicr_KeyPress", Input, letter);
        Assert.True(letter.Handled);
    }

    [Fact]
    public void CopyButtonsCopyInputAndFieldValue()
    {
        Input.Text = "|021000021|123456789/";
        Get<Button>("btnCopyInput").PerformClick();
        Assert.Equal("|021000021|123456789/", Clipboard.GetText());

        Get<Button>("btnDecode").PerformClick();
        var grid = Get<DataGridView>("gridFields");
        // The handler is called directly for the copy column of row 0, which for this personal
        // line holds the routing number.
        Call("gridFields_CellClick", grid, new DataGridViewCellEventArgs(grid.Columns["colCopy"].Index, 0));
        Assert.Equal("021000021", Clipboard.GetText());
    }

    [Fact]
    public void AboutOpensAndCloses()
    {
        Form? about = null;
        // This handler is hooked to Application.Idle only around the About click. It finds a
        // visible AboutForm, presses its Close button, and keeps the form so the asserts can check
        // that one was shown and is now hidden.
        EventHandler closeAbout = (s, e) =>
        {
            // Idle can fire again after the dialog closes; the first one found is kept.
            if (about is not null) return;
            about = Application.OpenForms.OfType<AboutForm>().FirstOrDefault(f => f.Visible);
            about?.Controls.OfType<Button>().Single(b => b.Text == "Close").PerformClick();
        };
        Application.Idle += closeAbout;
        // The finally removes the handler even if the click throws, so no later test inherits it.
        try { Get<Button>("btnAbout").PerformClick(); }
        finally { Application.Idle -= closeAbout; }

        Assert.NotNull(about);
        Assert.False(about!.Visible);
    }
}

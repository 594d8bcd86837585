/*
 * Handles the main window's events and fills the result view. Choosing a country redraws the
 * pattern help text and hides any shown result. Decoding trims the input, passes it with the
 * selected country to `MicrDecoder.Decode`, and `DisplayResult` fills the banner, labels, field
 * grid and error list, then shows the result panel. Any edit to the input hides the result panel
 * again. The grid's Copy column and the Enter key are routed back into these same handlers.
 */
namespace MicrDecoder;

// ============================================================
//  MainForm – event handlers, display logic, and UI building
// ============================================================

partial class MainForm
{
    // ----------------------------------------------------------
    //  Helper – current country
    // ----------------------------------------------------------
    private MicrCountry SelectedCountry =>
        rbCanadian.Checked ? MicrCountry.Canada : MicrCountry.US;

    // ----------------------------------------------------------
    //  Country selection changed
    // ----------------------------------------------------------
    private void rbUS_CheckedChanged(object sender, EventArgs e)
    {
        // WinForms raises CheckedChanged on both radio buttons when the selection moves, once for
        // the one being unchecked and once for the one being checked, so this guard makes each
        // switch run the refresh only once.
        if (rbUS.Checked) { UpdatePatternDisplay(); ClearResults(); }
    }

    private void rbCanadian_CheckedChanged(object sender, EventArgs e)
    {
        if (rbCanadian.Checked) { UpdatePatternDisplay(); ClearResults(); }
    }

    /// <summary>
    /// Only hides the panel; labels and grid keep their old contents until the next DisplayResult
    /// or empty-input path overwrites them before showing it.
    /// </summary>
    private void ClearResults()
    {
        panelResult.Visible = false;
    }

    /// <summary>
    /// Reads SelectedCountry each time, so it must run after the radio state changes; it is also
    /// queued with BeginInvoke once the window handle exists, to fill the text on first display.
    /// </summary>
    private void UpdatePatternDisplay()
    {
        if (SelectedCountry == MicrCountry.US)
        {
            lblPatternTitle.Text = "US MICR patterns  (ANSI X9.27 / E-13B):";
            txtPatterns.Text =
                "Personal:        ⑆RRRRRRRRR⑆  AAAAAAAAAA⑈  [CCCC]\r\n" +
                "Business:        SSSSSS⑈  ⑆RRRRRRRRR⑆  AAAAAAAAAA⑈  [CCCC]\r\n" +
                "With amount:     SSSSSS⑈  ⑆RRRRRRRRR⑆  NNNNN⑇  AAAAAAAAAA⑈  [CCCC]\r\n\r\n" +
                "R = Routing/transit digit  (9 digits, ABA check-digit validated)\r\n" +
                "A = Account number digit      S = Serial / cheque number digit\r\n" +
                "N = Amount digit              C = Trailing check number (optional)\r\n" +
                "[ ] = optional field\r\n" +
                "⑆ = Transit  ( type | )   ⑈ = On-Us  ( type / )\r\n" +
                "⑇ = Amount   ( type $ )   ⑉ = Dash   ( type - )\r\n\r\n" +
                "Note: Many banks (Chase, BofA, Wells Fargo) place the check\r\n" +
                "number AFTER the account⑈  — both formats are ANSI X9.27 valid.";
            lblValidationChecks.Text =
                "Validation performed:\r\n" +
                "  ✦  Character set check (digits, ⑆ ⑈ ⑇ ⑉ only)\r\n" +
                "  ✦  US format structure check\r\n" +
                "  ✦  ABA routing number check-digit (weighted mod-10 algorithm)\r\n" +
                "  ✦  Routing number length (must be exactly 9 digits)\r\n" +
                "  ✦  Federal Reserve district identification\r\n" +
                "  ✦  Check type detection (personal / business)\r\n" +
                "  ✦  Optional trailing check number (On-Us Field 2)";
        }
        else
        {
            lblPatternTitle.Text = "Canadian MICR pattern  (CPA Standard 006):";
            txtPatterns.Text =
                "⑈ SERIAL ⑈  ⑆ 0TTTT-III ⑆  ACCOUNT ⑈\r\n\r\n" +
                "S = Serial / cheque number digit  (1–8 digits)\r\n" +
                "T = Branch transit number         (5 digits, always starts with 0)\r\n" +
                "I = Financial institution number  (3 digits)\r\n" +
                "A = Account number digit          (5–12 digits)\r\n" +
                "⑆ = Transit symbol  ( type | )     ⑈ = On-Us symbol  ( type / )\r\n" +
                "⑉ = Dash symbol     ( type - )\r\n\r\n" +
                "Example:  /196/  |05402-004|  508372-8/";
            lblValidationChecks.Text =
                "Validation performed:\r\n" +
                "  ✦  Character set check (digits, ⑆ ⑈ ⑉ only)\r\n" +
                "  ✦  Canadian CPA 006 format structure check\r\n" +
                "  ✦  Transit number format (5 digits, leading zero required)\r\n" +
                "  ✦  Transit + institution block length (8 digits total)\r\n" +
                "  ✦  Financial institution number lookup\r\n" +
                "  ✦  Serial number and account number extraction";
        }
    }

    // ----------------------------------------------------------
    //  Decode
    // ----------------------------------------------------------
    private void btnDecode_Click(object sender, EventArgs e)
    {
        // Trimming makes whitespace-only input count as empty, and the decoder receives the
        // trimmed text rather than the box contents.
        string input = txtMicr.Text.Trim();
        if (string.IsNullOrEmpty(input))
        {
            ShowBanner("Please enter a MICR line before decoding.", 
                       Color.FromArgb(220, 80, 70),
                       Color.FromArgb(50, 18, 18));
            // The result panel is shown so the error banner is visible, but the labels and grid
            // are emptied and the errors area hidden so no earlier decode stays on screen.
            panelResult.Visible = true;
            lblCountry.Text = lblCheckType.Text = lblNormalized.Text = "";
            gridFields.Rows.Clear();
            panelErrors.Visible = false;
            return;
        }

        // The country is read at click time, so switching radio buttons after typing changes which
        // rules the same text is decoded against.
        MicrResult result = MicrDecoder.Decode(input, SelectedCountry);
        DisplayResult(result);
    }

    private void btnClear_Click(object sender, EventArgs e)
    {
        // Clearing the text raises TextChanged, which hides results only when text actually
        // changes; hiding here as well covers an already empty box.
        txtMicr.Clear();
        panelResult.Visible = false;
        txtMicr.Focus();
    }

    private void btnCopyInput_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrEmpty(txtMicr.Text))
            Clipboard.SetText(txtMicr.Text);
    }

    /// <summary>
    /// Only typed characters reach this filter; control chords such as Ctrl+V pass as control
    /// characters, and text set by InsertSymbol does not go through KeyPress.
    /// </summary>
    private void txtMicr_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Allow control characters (backspace, etc.)
        if (char.IsControl(e.KeyChar)) return;
        // Allow MICR symbols and spaces
        if (char.IsDigit(e.KeyChar) || e.KeyChar == '|' || e.KeyChar == '/'
            || e.KeyChar == '$'  || e.KeyChar == '-' || e.KeyChar == ' ')
            return;
        // Marking the event handled stops the character from being inserted.
        e.Handled = true;   // block everything else
    }

    private void txtMicr_TextChanged(object sender, EventArgs e)
    {
        // Fires for typing, symbol insertion and Clear alike, so any change to the input leaves no
        // result on screen that no longer matches it.
        if (panelResult.Visible)
            panelResult.Visible = false;   // hide stale results when user edits
    }

    // ----------------------------------------------------------
    //  Symbol toolbar buttons
    // ----------------------------------------------------------
    private void InsertSymbol(string sym)
    {
        // Replaces the current selection with the symbol: for "12345" with SelectionStart 2 and
        // SelectionLength 2, inserting "|" gives "12|5" and puts the caret at 3.
        int pos = txtMicr.SelectionStart;
        txtMicr.Text = txtMicr.Text.Substring(0, pos)
                     + sym
                     + txtMicr.Text.Substring(pos + txtMicr.SelectionLength);
        // Assigning Text resets the caret, so it is put back after the inserted symbol explicitly.
        txtMicr.SelectionStart = pos + sym.Length;
        txtMicr.Focus();
    }

    /// <summary>
    /// The buttons insert the keyboard characters | / $ - that KeyPress also accepts; the glyphs
    /// painted on the buttons are used only for display.
    /// </summary>
    private void btnSymTransit_Click(object sender, EventArgs e) => InsertSymbol("|");
    private void btnSymOnUs_Click(object sender, EventArgs e)    => InsertSymbol("/");
    private void btnSymAmount_Click(object sender, EventArgs e)  => InsertSymbol("$");
    private void btnSymDash_Click(object sender, EventArgs e)    => InsertSymbol("-");

    // ----------------------------------------------------------
    //  About
    // ----------------------------------------------------------
    private void btnAbout_Click(object sender, EventArgs e)
    {
        // Shown modally with this form as owner, so the main window is blocked until the About box
        // closes.
        new AboutForm().ShowDialog(this);
    }

    // ----------------------------------------------------------
    //  Display results
    // ----------------------------------------------------------
    private void DisplayResult(MicrResult result)
    {
        // Shown before filling so the banner and grid become visible in the same pass.
        panelResult.Visible = true;

        // ---- Validity banner ----
        if (result.Validity == MicrValidity.Valid)
            ShowBanner("✔  VALID MICR", Color.FromArgb(80, 210, 120),
                       Color.FromArgb(18, 50, 30));
        else
            ShowBanner("✖  INVALID MICR", Color.FromArgb(220, 80, 70),
                       Color.FromArgb(50, 18, 18));

        // ---- Country / check type ----
        string countryText = result.Country == MicrCountry.US
            ? "🇺🇸  United States  (ANSI X9.27 / E-13B)"
            : "🇨🇦  Canada  (CPA Standard 006)";
        // Check types other than Personal and Business, such as those set for Canadian results,
        // leave the line blank.
        string checkTypeText = result.CheckType switch
        {
            MicrCheckType.Personal => "Personal cheque",
            MicrCheckType.Business => "Business cheque",
            _ => "",
        };
        lblCountry.Text   = countryText;
        lblCheckType.Text = checkTypeText;
        lblNormalized.Text = $"Normalised:  {MicrSymbol.ToDisplay(result.RawNormalized)}";

        // ---- Fields grid ----
        gridFields.Rows.Clear();
        // A note is appended after five spaces in parentheses, e.g. value "123" with note "x"
        // becomes "123     (x)"; gridFields_CellClick depends on that exact separator to strip it.
        foreach (MicrField f in result.Fields)
        {
            string valueText = string.IsNullOrEmpty(f.Note) ? f.Value : $"{f.Value}     ({f.Note})";
            // The third value is not displayed, because the Copy column uses its column Text for
            // every button.
            gridFields.Rows.Add(f.Name, valueText, "📋 Copy");
        }

        // ---- Errors ----
        panelErrors.Visible = result.Errors.Count > 0;
        // Each error is followed by a blank line so the messages read as separate paragraphs.
        txtErrors.Clear();
        foreach (string err in result.Errors)
            txtErrors.AppendText(err + Environment.NewLine + Environment.NewLine);
    }

    /// <summary>
    /// Changes only text and colours; callers are responsible for making panelResult visible.
    /// </summary>
    private void ShowBanner(string text, Color fore, Color back)
    {
        lblValidity.Text      = text;
        lblValidity.ForeColor = fore;
        panelBanner.BackColor = back;
    }

    // ----------------------------------------------------------
    //  Grid – copy field value
    // ----------------------------------------------------------
    private void gridFields_CellClick(object sender, DataGridViewCellEventArgs e)
    {
        // Clicks on the column header arrive with RowIndex -1 and are ignored.
        if (e.RowIndex < 0) return;
        if (e.ColumnIndex == gridFields.Columns["colCopy"].Index)
        {
            // A null cell value becomes an empty string, so nothing is copied rather than
            // throwing.
            string val = gridFields.Rows[e.RowIndex].Cells["colValue"].Value?.ToString() ?? "";
            // Strip any parenthetical note
            int paren = val.IndexOf("     (");
            // Using the example "123     (x)", the separator is found at index 3 and "123" is
            // copied.
            if (paren >= 0) val = val[..paren].Trim();
            if (!string.IsNullOrEmpty(val))
                Clipboard.SetText(val);
        }
    }

    // ----------------------------------------------------------
    //  Keyboard shortcuts
    // ----------------------------------------------------------
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Keys.Enter matches only an unmodified Enter, so Shift+Enter or Ctrl+Enter fall through;
        // returning true consumes the key so no further default handling occurs.
        if (keyData == Keys.Enter && txtMicr.Focused)
        {
            btnDecode_Click(this, EventArgs.Empty);
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }
}

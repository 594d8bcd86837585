using System.Diagnostics;

namespace MicrDecoder;

// ============================================================
//  MainForm – designer-generated UI initialisation
// ============================================================

partial class MainForm : Form
{
    // ----------------------------------------------------------
    //  Panels / major containers
    // ----------------------------------------------------------
    private System.ComponentModel.IContainer components = null!;
    private Panel panelTop = null!;

    // ----------------------------------------------------------
    //  Input area
    // ----------------------------------------------------------
    private Panel panelInputArea = null!;
    private Panel panelSymbols = null!;

    // ----------------------------------------------------------
    //  Result area (dock: Fill)
    // ----------------------------------------------------------
    private Panel panelResult = null!;
    private Panel panelBanner = null!;
    private Panel panelErrors = null!;
    private Panel panelCountry = null!;
    private Panel panelFields = null!;

    // ----------------------------------------------------------
    //  Controls
    // ----------------------------------------------------------
    private TextBox txtMicr = null!;
    private RichTextBox txtPatterns = null!;
    private RichTextBox txtErrors = null!;

    private Label lblInputTitle = null!;
    private Label lblSymbolHint = null!;
    private Label lblValidity = null!;
    private Label lblCountry = null!;
    private Label lblCheckType = null!;
    private Label lblNormalized = null!;
    private Label lblPatternTitle = null!;
    private Label lblValidationChecks = null!;
    private Label lblCountryTitle = null!;

    private RadioButton rbUS = null!;
    private RadioButton rbCanadian = null!;

    private Button btnDecode = null!;
    private Button btnClear = null!;
    private Button btnAbout = null!;
    private Button btnCopyInput = null!;

    private Button btnSymTransit = null!;   // |  – transit
    private Button btnSymOnUs    = null!;   // /  – on-us
    private Button btnSymAmount  = null!;   // $  – amount
    private Button btnSymDash    = null!;   // -  – dash

    private DataGridView gridFields = null!;
    private StatusStrip statusStrip = null!;
    private ToolStripStatusLabel statusLabel = null!;
    private ToolStripStatusLabel statusWebLink = null!;

    // ----------------------------------------------------------
    //  Constructor
    // ----------------------------------------------------------
    public MainForm()
    {
        InitializeComponent();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components is not null)
            components.Dispose();
        base.Dispose(disposing);
    }

    // ----------------------------------------------------------
    //  Component initialisation
    // ----------------------------------------------------------
    private void InitializeComponent()
    {
        SuspendLayout();
        components = new System.ComponentModel.Container();

        Text = "MICR Decoder — Validate & Decode Check MICR Lines";
        Size = new Size(900, 820);
        MinimumSize = new Size(780, 700);
        BackColor = Color.FromArgb(22, 22, 28);
        ForeColor = Color.FromArgb(220, 220, 228);
        Font = new Font("Segoe UI", 9f);
        StartPosition = FormStartPosition.CenterScreen;

        // ---- Status bar ----
        statusStrip = new StatusStrip { BackColor = Color.FromArgb(15, 15, 20) };
        statusLabel = new ToolStripStatusLabel { Text = "Select country, enter a MICR line, and click Decode.", ForeColor = Color.FromArgb(160, 160, 180), Font = new Font("Segoe UI", 8.5f) };
        var spacer = new ToolStripStatusLabel { Spring = true };
        statusWebLink = new ToolStripStatusLabel {
            Text = "melnedor.com",
            ForeColor = Color.FromArgb(100, 150, 210),
            Font = new Font("Segoe UI", 8.5f, FontStyle.Underline),
            IsLink = true,
            ToolTipText = "Visit melnedor.com",
            Alignment = ToolStripItemAlignment.Right
        };
        statusWebLink.Click += (s, e) =>
        {
            try { Process.Start(new ProcessStartInfo { FileName = "https://melnedor.com", UseShellExecute = true }); }
            catch { }
        };
        statusStrip.Items.AddRange(new ToolStripItem[] { statusLabel, spacer, statusWebLink });

        // ---- Top toolbar ----
        panelTop = new Panel { Dock = DockStyle.Top, Height = 52, BackColor = Color.FromArgb(18, 18, 24), Padding = new Padding(8) };

        btnDecode = MakeBtn("🔍 Decode", Color.FromArgb(30, 120, 60), new Size(100, 36), new Point(8, 8));
        btnClear  = MakeBtn("✖ Clear",   Color.FromArgb(90, 40, 40),  new Size(90, 36), new Point(114, 8));
        btnAbout  = MakeBtn("ℹ About",   Color.FromArgb(50, 50, 70),  new Size(88, 36), Point.Empty);
        btnAbout.Anchor = AnchorStyles.Top | AnchorStyles.Right;

        panelTop.Controls.AddRange(new Control[] { btnDecode, btnClear, btnAbout });
        panelTop.Resize += (s, e) => btnAbout.Location = new Point(panelTop.Width - 96, 8);

        // ---- Country panel ----
        panelCountry = new Panel { Dock = DockStyle.Top, Height = 50, BackColor = Color.FromArgb(18, 18, 26), Padding = new Padding(12, 0, 12, 0) };

        lblCountryTitle = new Label { Text = "CHECK TYPE:", Font = new Font("Segoe UI", 7.5f, FontStyle.Bold), ForeColor = Color.FromArgb(100, 140, 200), AutoSize = true, Location = new Point(12, 8) };

        rbUS = new RadioButton { Text = "        US Check", Checked = true, AutoSize = true, Font = new Font("Segoe UI", 9.5f, FontStyle.Bold), ForeColor = Color.FromArgb(140, 190, 255), Location = new Point(12, 24) };
        rbCanadian = new RadioButton { Text = "        Canadian Cheque", AutoSize = true, Font = new Font("Segoe UI", 9.5f, FontStyle.Bold), ForeColor = Color.FromArgb(255, 180, 100), Location = new Point(200, 24) };

        // Draw small flag next to US radio
        rbUS.Paint += (s, pe) =>
        {
            var rb = (RadioButton)s!;
            int x = 22, y = (rb.Height - 14) / 2, w = 22, h = 14;
            var g = pe.Graphics;
            // Draw a simplified US flag
            Color[] stripes = { Color.FromArgb(178, 34, 52), Color.White, Color.FromArgb(178, 34, 52), Color.White, Color.FromArgb(178, 34, 52), Color.White };
            int sh = h / stripes.Length;
            for (int i = 0; i < stripes.Length; i++)
            {
                using var stripeBrush = new SolidBrush(stripes[i]);
                g.FillRectangle(stripeBrush, x, y + i * sh, w, sh + 1);
            }
            // Blue canton
            using var cantonBrush = new SolidBrush(Color.FromArgb(60, 59, 110));
            g.FillRectangle(cantonBrush, x, y, 10, 8);
            // Stars (tiny dots)
            for (int r = 0; r < 2; r++)
                for (int c = 0; c < 3; c++)
                    g.FillRectangle(Brushes.White, x + 1 + c * 3, y + 1 + r * 3, 1, 1);
            using var borderPen = new Pen(Color.FromArgb(80, 80, 80), 0.5f);
            g.DrawRectangle(borderPen, x, y, w - 1, h - 1);
        };

        // Draw small flag next to Canada radio
        rbCanadian.Paint += (s, pe) =>
        {
            var rb = (RadioButton)s!;
            int x = 22, y = (rb.Height - 14) / 2, w = 22, h = 14;
            var g = pe.Graphics;
            using var redBrush = new SolidBrush(Color.FromArgb(255, 0, 0));
            // Red background
            g.FillRectangle(redBrush, x, y, w, h);
            // White centre band
            g.FillRectangle(Brushes.White, x + 5, y, 12, h);
            // Maple leaf (simplified — red triangle cluster)
            int lx = x + 11, ly = y + h / 2;
            g.FillRectangle(redBrush, lx, ly - 1, 2, 2);
            g.FillRectangle(redBrush, lx - 2, ly - 2, 2, 2);
            g.FillRectangle(redBrush, lx + 2, ly - 2, 2, 2);
            g.FillRectangle(redBrush, lx - 1, ly + 1, 4, 2);
            g.FillRectangle(redBrush, lx, ly - 4, 2, 2);
            using var borderPen = new Pen(Color.FromArgb(80, 80, 80), 0.5f);
            g.DrawRectangle(borderPen, x, y, w - 1, h - 1);
        };

        panelCountry.Controls.AddRange(new Control[] { lblCountryTitle, rbUS, rbCanadian });

        // ---- Input panel ----
        panelInputArea = new Panel { Dock = DockStyle.Top, Height = 132, BackColor = Color.FromArgb(22, 22, 28) };

        lblInputTitle = new Label { Text = "MICR LINE INPUT", Font = new Font("Segoe UI", 7.5f, FontStyle.Bold), ForeColor = Color.FromArgb(100, 140, 200), AutoSize = true, Location = new Point(12, 10) };

        txtMicr = new TextBox
        {
            Location = new Point(12, 28),
            Height = 32,
            Font = new Font("Courier New", 13f),
            BackColor = Color.FromArgb(30, 30, 42),
            ForeColor = Color.FromArgb(220, 230, 255),
            BorderStyle = BorderStyle.FixedSingle,
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
            MaxLength = 60,
        };

        btnCopyInput = new Button { Text = "📋", Size = new Size(32, 28), BackColor = Color.FromArgb(40, 50, 70), ForeColor = Color.White, FlatStyle = FlatStyle.Flat, UseVisualStyleBackColor = false, Anchor = AnchorStyles.Top | AnchorStyles.Right, Font = new Font("Segoe UI", 10f) };
        btnCopyInput.FlatAppearance.BorderColor = Color.FromArgb(60, 70, 90);
        btnCopyInput.TabStop = false;
        var copyTip = new ToolTip();
        copyTip.SetToolTip(btnCopyInput, "Copy MICR input to clipboard");

        // Symbol toolbar
        panelSymbols = new Panel { Location = new Point(12, 66), Height = 52, BackColor = Color.FromArgb(22, 22, 28), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

        btnSymTransit = MakeSymBtn("⑆", "Transit  |", Color.FromArgb(40, 70, 120));
        btnSymOnUs = MakeSymBtn("⑈", "On-Us  /", Color.FromArgb(40, 90, 60));
        btnSymAmount = MakeSymBtn("⑇", "Amount  $", Color.FromArgb(80, 60, 20));
        btnSymDash = MakeSymBtn("⑉", "Dash  -", Color.FromArgb(60, 40, 80));

        int sx = 0;
        foreach (var btn in new[] { btnSymTransit, btnSymOnUs, btnSymAmount, btnSymDash })
        {
            btn.Location = new Point(sx, 0);
            btn.Size = new Size(110, 44);
            sx += 116;
            panelSymbols.Controls.Add(btn);
        }

        lblSymbolHint = new Label
        {
            Text = "Click to insert symbol, or type the keyboard character shown on the button.",
            Font = new Font("Segoe UI", 8f, FontStyle.Italic),
            ForeColor = Color.FromArgb(110, 115, 130),
            AutoSize = false,
            Location = new Point(sx + 8, 14),
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
        };
        panelSymbols.Controls.Add(lblSymbolHint);

        panelInputArea.Controls.AddRange(new Control[] { lblInputTitle, txtMicr, btnCopyInput, panelSymbols });

        // Resize handler for input area
        panelInputArea.Resize += (s, e) =>
        {
            int w = panelInputArea.Width;
            txtMicr.Width = w - 12 - 36 - 4;
            btnCopyInput.Location = new Point(w - 12 - 32, 28);
            panelSymbols.Width = w - 24;
            lblSymbolHint.Width = panelSymbols.Width - sx - 12;
        };

        // ---- Pattern info panel ----
        var panelInfo = new Panel { Dock = DockStyle.Top, Height = 230, BackColor = Color.FromArgb(18, 18, 26) };

        lblPatternTitle = new Label { Text = "US MICR patterns  (ANSI X9.27 / E-13B):", Font = new Font("Segoe UI", 7.5f, FontStyle.Bold), ForeColor = Color.FromArgb(100, 140, 200), AutoSize = true, Location = new Point(12, 8) };

        txtPatterns = new RichTextBox
        {
            Location = new Point(12, 26), Size = new Size(500, 110),
            BackColor = Color.FromArgb(24, 24, 36),
            ForeColor = Color.FromArgb(180, 190, 210),
            Font = new Font("Consolas", 8.5f),
            ReadOnly = true, BorderStyle = BorderStyle.None,
            ScrollBars = RichTextBoxScrollBars.None,
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
        };

        lblValidationChecks = new Label
        {
            Location = new Point(12, 142), Size = new Size(600, 80),
            Font = new Font("Segoe UI", 8f),
            ForeColor = Color.FromArgb(130, 150, 170),
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
        };

        panelInfo.Controls.AddRange(new Control[] { lblPatternTitle, txtPatterns, lblValidationChecks });
        panelInfo.Resize += (s, e) =>
        {
            txtPatterns.Width = panelInfo.Width - 24;
            lblValidationChecks.Width = panelInfo.Width - 24;
        };

        // ---- Result panel (shown after decode) ----
        panelResult = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(22, 22, 28), Visible = false };

        // Banner
        panelBanner = new Panel { Dock = DockStyle.Top, Height = 44, BackColor = Color.FromArgb(18, 50, 30) };
        lblValidity = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 13f, FontStyle.Bold), ForeColor = Color.FromArgb(80, 210, 120), Padding = new Padding(12, 0, 0, 0) };
        panelBanner.Controls.Add(lblValidity);

        // Country / type line
        var panelMeta = new Panel { Dock = DockStyle.Top, Height = 50, BackColor = Color.FromArgb(22, 22, 28) };
        lblCountry = new Label { AutoSize = true, Font = new Font("Segoe UI", 10f, FontStyle.Bold), ForeColor = Color.FromArgb(180, 190, 220), Location = new Point(12, 6) };
        lblCheckType = new Label { AutoSize = true, Font = new Font("Segoe UI", 9f), ForeColor = Color.FromArgb(140, 150, 170), Location = new Point(12, 28) };
        panelMeta.Controls.AddRange(new Control[] { lblCountry, lblCheckType });

        // Normalised
        lblNormalized = new Label { Dock = DockStyle.Top, Height = 26, Font = new Font("Courier New", 9.5f), ForeColor = Color.FromArgb(140, 170, 140), BackColor = Color.FromArgb(18, 26, 18), TextAlign = System.Drawing.ContentAlignment.MiddleLeft, Padding = new Padding(12, 0, 0, 0) };

        // Fields grid
        panelFields = new Panel { Dock = DockStyle.Fill, BackColor = Color.FromArgb(22, 22, 28) };
        gridFields = new DataGridView
        {
            Dock = DockStyle.Fill,
            BackgroundColor = Color.FromArgb(26, 26, 34),
            BorderStyle = BorderStyle.None,
            GridColor = Color.FromArgb(38, 38, 50),
            RowHeadersVisible = false,
            AllowUserToAddRows = false,
            ReadOnly = false,
            SelectionMode = DataGridViewSelectionMode.FullRowSelect,
            Font = new Font("Consolas", 9f),
            ForeColor = Color.FromArgb(200, 200, 218),
            DefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.FromArgb(26, 26, 34),
                ForeColor = Color.FromArgb(200, 200, 218),
                SelectionBackColor = Color.FromArgb(40, 60, 100),
                SelectionForeColor = Color.White,
                // Mono, unlike .NET, does not fill a missing cell font from the grid's Font.
                Font = new Font("Consolas", 9f),
                Padding = new Padding(6, 3, 6, 3),
            },
            ColumnHeadersDefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.FromArgb(18, 18, 26),
                ForeColor = Color.FromArgb(120, 150, 200),
                Font = new Font("Segoe UI", 8f, FontStyle.Bold),
                Padding = new Padding(6, 2, 6, 2),
            },
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing,
            ColumnHeadersHeight = 26,
            RowTemplate = { Height = 28 },
            EnableHeadersVisualStyles = false,
        };
        gridFields.Columns.Add(new DataGridViewTextBoxColumn { Name = "colField", HeaderText = "Field", FillWeight = 26f, ReadOnly = true, DefaultCellStyle = new DataGridViewCellStyle { ForeColor = Color.FromArgb(130, 170, 220), BackColor = Color.FromArgb(24, 24, 32), Font = new Font("Segoe UI", 8.5f, FontStyle.Bold) } });
        gridFields.Columns.Add(new DataGridViewTextBoxColumn { Name = "colValue", HeaderText = "Value", FillWeight = 68f, ReadOnly = true });
        gridFields.Columns.Add(new DataGridViewButtonColumn
        {
            Name = "colCopy",
            HeaderText = "",
            AutoSizeMode = DataGridViewAutoSizeColumnMode.None,
            Width = 75,
            MinimumWidth = 75,
            Resizable = DataGridViewTriState.False,
            Text = "Copy",
            UseColumnTextForButtonValue = true,
            FlatStyle = FlatStyle.Flat,
            DefaultCellStyle = new DataGridViewCellStyle
            {
                BackColor = Color.FromArgb(38, 50, 75),
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 8f, FontStyle.Bold),
                Alignment = DataGridViewContentAlignment.MiddleCenter,
            }
        });
        gridFields.Columns["colField"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        gridFields.Columns["colValue"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

        panelFields.Controls.Add(gridFields);

        // Errors area
        panelErrors = new Panel { Dock = DockStyle.Bottom, Height = 100, BackColor = Color.FromArgb(28, 14, 14), Visible = false };
        var lblErrHead = new Label { Text = "  VALIDATION DETAILS:", Dock = DockStyle.Top, Height = 22, Font = new Font("Segoe UI", 7.5f, FontStyle.Bold), ForeColor = Color.FromArgb(200, 100, 90), BackColor = Color.FromArgb(40, 16, 16) };
        txtErrors = new RichTextBox
        {
            Dock = DockStyle.Fill, BackColor = Color.FromArgb(28, 14, 14),
            ForeColor = Color.FromArgb(220, 130, 120),
            Font = new Font("Consolas", 8.5f),
            ReadOnly = true, BorderStyle = BorderStyle.None,
            ScrollBars = RichTextBoxScrollBars.Vertical,
            Padding = new Padding(8, 4, 8, 4),
        };
        panelErrors.Controls.Add(txtErrors);
        panelErrors.Controls.Add(lblErrHead);

        panelResult.Controls.Add(panelFields);
        panelResult.Controls.Add(panelErrors);
        panelResult.Controls.Add(lblNormalized);
        panelResult.Controls.Add(panelMeta);
        panelResult.Controls.Add(panelBanner);

        // ---- Wire events ----
        txtMicr.TextChanged += txtMicr_TextChanged;
        txtMicr.KeyPress += txtMicr_KeyPress;
        btnDecode.Click += btnDecode_Click;
        btnClear.Click += btnClear_Click;
        btnAbout.Click += btnAbout_Click;
        btnCopyInput.Click += btnCopyInput_Click;
        btnSymTransit.Click += btnSymTransit_Click;
        btnSymOnUs.Click += btnSymOnUs_Click;
        btnSymAmount.Click += btnSymAmount_Click;
        btnSymDash.Click += btnSymDash_Click;
        rbUS.CheckedChanged += rbUS_CheckedChanged;
        rbCanadian.CheckedChanged += rbCanadian_CheckedChanged;
        gridFields.CellClick += gridFields_CellClick;

        // ---- Layout order (Dock order matters: later Docks are inner) ----
        // panelResult fills remaining space after top panels
        Controls.Add(panelResult);   // Fill – inside first
        Controls.Add(panelInfo);   // Top
        Controls.Add(panelInputArea);    // Top
        Controls.Add(panelCountry);    // Top
        Controls.Add(panelTop);        // Top
        Controls.Add(statusStrip);     // Bottom

        // Initial pattern display
        HandleCreated += (s, e) =>
            BeginInvoke(new Action(UpdatePatternDisplay));

        ResumeLayout(false);
    }

    // ----------------------------------------------------------
    //  UI helpers
    // ----------------------------------------------------------
    private Button MakeBtn(string text, Color bg, Size sz, Point loc)
    {
        var btn = new Button
        {
            Text = text, Size = sz, Location = loc,
            BackColor = bg, ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Font = new Font("Segoe UI", 8.5f, FontStyle.Bold),
            Cursor = Cursors.Hand, UseVisualStyleBackColor = false,
        };
        btn.FlatAppearance.BorderSize = 1;
        btn.FlatAppearance.BorderColor = Darken(bg, 30);
        return btn;
    }

    private Button MakeSymBtn(string glyph, string label, Color bg)
    {
        var btn = new Button
        {
            BackColor = bg, ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat,
            Cursor = Cursors.Hand, UseVisualStyleBackColor = false,
        };
        btn.FlatAppearance.BorderSize = 1;
        btn.FlatAppearance.BorderColor = Darken(bg, 30);

        // Custom paint: glyph top + label bottom
        btn.Paint += (s, e) =>
        {
            e.Graphics.Clear(btn.BackColor);
            using var gf = new Font("Segoe UI", 13f, FontStyle.Bold);
            using var tf = new Font("Segoe UI", 7f);
            var r = btn.ClientRectangle;
            var ts = e.Graphics.MeasureString(glyph, gf);
            var ls = e.Graphics.MeasureString(label, tf);
            float gy = (r.Height - ts.Height - ls.Height) / 2f;
            e.Graphics.DrawString(glyph, gf, Brushes.White, (r.Width - ts.Width) / 2f, gy);
            using var labelBrush = new SolidBrush(Color.FromArgb(190, 200, 220));
            e.Graphics.DrawString(label, tf, labelBrush, (r.Width - ls.Width) / 2f, gy + ts.Height);
        };

        return btn;
    }

    private static Color Darken(Color c, int amount) =>
        Color.FromArgb(Math.Max(0, c.R - amount), Math.Max(0, c.G - amount), Math.Max(0, c.B - amount));
}

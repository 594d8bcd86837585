/*
 * Builds a small fixed-size, dark dialog that shows the program name, the running assembly's
 * version and what the program decodes, and closes through its one button, Enter or Escape.
 */
using System.Reflection;

namespace MicrDecoder;

// ============================================================
//  AboutForm – program name, version and what it decodes
// ============================================================

internal sealed class AboutForm : Form
{
    public AboutForm()
    {
        Text = "About MICR Decoder";
        // Every control sits at absolute coordinates inside this 380 by 186 client area, so
        // resizing it means moving the controls too.
        ClientSize = new Size(380, 186);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        BackColor = Color.FromArgb(22, 22, 28);
        ForeColor = Color.FromArgb(220, 220, 228);
        Font = new Font("Segoe UI", 9f);

        var lblName = new Label { Text = "MICR Decoder", Font = new Font("Segoe UI", 13f, FontStyle.Bold), ForeColor = Color.FromArgb(140, 190, 255), AutoSize = true, Location = new Point(16, 14) };
        // The version is read from the executing assembly's metadata at run time, so it follows
        // whatever version the build gives the assembly.
        var lblVersion = new Label { Text = $"Version {Assembly.GetExecutingAssembly().GetName().Version}", ForeColor = Color.FromArgb(160, 160, 180), AutoSize = true, Location = new Point(18, 44) };
        // This label leaves AutoSize off, so the fixed 344 by 62 box wraps the long description
        // over several lines.
        var lblAbout = new Label
        {
            Text = "Validates and decodes the MICR line of US cheques (ANSI X9.27 / E-13B) and Canadian cheques (CPA Standard 006).",
            Location = new Point(18, 70), Size = new Size(344, 62),
        };

        // The right edge falls at 276 + 88 = 364, leaving 16 pixels to the 380-wide edge, and the
        // bottom at 172 inside the 186 height.
        var btnClose = new Button
        {
            Text = "Close", Size = new Size(88, 30), Location = new Point(276, 142),
            BackColor = Color.FromArgb(50, 50, 70), ForeColor = Color.White,
            FlatStyle = FlatStyle.Flat, UseVisualStyleBackColor = false,
        };
        btnClose.Click += (s, e) => Close();
        // Enter and Escape close the dialog as the button does.
        AcceptButton = btnClose;
        CancelButton = btnClose;

        Controls.AddRange(new Control[] { lblName, lblVersion, lblAbout, btnClose });
    }
}

using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The status line: shows one line of text in a fixed-width font.
/// </summary>
public class CanvasPanel : Control
{
    private string message = string.Empty;

    public CanvasPanel()
    {
        DoubleBuffered = true;
        ForeColor = Color.FromArgb(102, 181, 255);
        Font = new Font(FontFamily.GenericMonospace, 10f);
    }

    public void SetMessage(string value)
    {
        message = value ?? string.Empty;
        Invalidate();
    }

    /// <summary>
    /// The width, in characters, of each of the three fields of the line.
    /// </summary>
    public int LogTextWidth()
    {
        int characterWidth = TextRenderer.MeasureText("0", Font).Width;
        return characterWidth > 0 ? ClientSize.Width / characterWidth / 3 : 0;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        TextRenderer.DrawText(e.Graphics, message, Font, ClientRectangle, ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
    }
}

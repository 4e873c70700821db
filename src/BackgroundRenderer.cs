using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Keeps a snapshot of what the parent shows behind a control, for controls that paint their own
/// background.
/// </summary>
public class BackgroundRenderer
{
    private Bitmap background;

    public Bitmap Background()
    {
        return background;
    }

    public void RenderBackground(Control control)
    {
        Control parent = control.Parent;
        if (parent == null || control.Width <= 0 || control.Height <= 0)
        {
            return;
        }
        Bitmap bitmap = new Bitmap(control.Width, control.Height);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(parent.BackColor);
            if (parent.BackgroundImage != null)
            {
                graphics.DrawImage(parent.BackgroundImage, -control.Left, -control.Top);
            }
        }
        if (background != null)
        {
            background.Dispose();
        }
        background = bitmap;
    }
}

/// <summary>
/// The colours a knob is drawn with.
/// </summary>
public static class KnobPalette
{
    public static readonly Color MainColor = Color.FromArgb(102, 181, 227);
    public static readonly Color HandleStrokeColor = Color.FromArgb(30, 30, 36);
    public static readonly Color HandleBarColor = Color.White;
    public static readonly Color PointerColor = Color.FromArgb(54, 54, 62);
    public static readonly Color HandleColor = Color.FromArgb(77, 77, 85);
}

/*
 * Paints a bitmap from a BackgroundRenderer at its natural size at the origin, and asks the
 * renderer to re-render whenever visibility changes; double buffering and an empty background pass
 * keep redraws from flickering.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

public class BitmapPanel : Panel
{
    BackgroundRenderer backgroundRenderer;

    public BitmapPanel()
    {
        SuspendLayout();
        backgroundRenderer = new BackgroundRenderer();
        DoubleBuffered = true;
        ResumeLayout();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Bitmap bm = backgroundRenderer.Background();
        if (bm != null)
            e.Graphics.DrawImage(bm, 0, 0, bm.Width, bm.Height);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        backgroundRenderer.RenderBackground(this);
    }
}

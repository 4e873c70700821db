using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// A slider strip: dragging along it changes its value (SeqValueChanged), pressing and releasing
/// it starts and ends a slide (SlideIndexValueChanged).
/// </summary>
public class Segment : UserControl
{
    public event EventHandler<SegmentEventArgs> SeqValueChanged;

    public event EventHandler<SegmentEventArgs> SlideIndexValueChanged;

    public int AutoSendCC { get; set; }

    public int MidiChannel { get; set; }

    public Color Outline { get; set; }

    public int Value { get; private set; }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        Raise(SlideIndexValueChanged, new SegmentEventArgs(AutoSendCC, MidiChannel));
        Track(e.X);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);
        if (e.Button == MouseButtons.Left)
        {
            Track(e.X);
        }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        Raise(SlideIndexValueChanged, new SegmentEventArgs(128, MidiChannel));
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        using (Pen pen = new Pen(Outline))
        {
            e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            e.Graphics.FillRectangle(pen.Brush, 0, 0, Width * Value / 127, Height);
        }
    }

    private void Track(int x)
    {
        int value = Math.Max(0, Math.Min(127, Width > 0 ? x * 127 / Width : 0));
        if (value != Value)
        {
            Value = value;
            Invalidate();
            Raise(SeqValueChanged, new SegmentEventArgs(value, MidiChannel));
        }
    }

    private void Raise(EventHandler<SegmentEventArgs> handler, SegmentEventArgs e)
    {
        if (handler != null)
        {
            handler(this, e);
        }
    }
}

/// <summary>
/// A slider value, or a slide index (128 ends the slide), on a MIDI channel.
/// </summary>
public class SegmentEventArgs : EventArgs
{
    public SegmentEventArgs(int value, int channel)
    {
        Value = value;
        Channel = channel;
    }

    public int Value { get; private set; }

    public int Channel { get; private set; }
}

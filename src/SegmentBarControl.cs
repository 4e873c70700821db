/*
 * Draws a row of equal squares, centred vertically and spaced evenly across the width, over a
 * background bitmap from BackgroundRenderer. Each square is filled with its own color when lit and
 * with the off color otherwise. Callers change colors and lit states through the lists that
 * SegmentColors and SegmentLit return; neither those edits nor the setters here repaint the
 * control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

public sealed class SegmentBarControl : UserControl
{
    public SegmentBarControl()
    {
        this.InitializeComponent();
        this.DoubleBuffered = true;

        this.backgroundRenderer = new BackgroundRenderer();

        this.SegmentCount(3);
        this.SegmentSize(5);
        this.OffColor(DefaultOffColor);
        this.BorderColor(DefaultBorderColor);
    }

    private static Color DefaultSegmentColor = Color.Red;
    private static Color DefaultOffColor = Color.DarkGray;
    private static Color DefaultBorderColor = Color.Black;

    BackgroundRenderer backgroundRenderer;

    private int segmentCount;
    private List<Color> segmentColors;          // Colors of particular squares
    private List<bool> litSegments;
    private System.ComponentModel.IContainer components;

    private Color offColor;
    private Color borderColor;                  // Square borders color
    private int squareWidth;

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.DoubleBuffered = true;
        // 
        // ColorSquare
        // 
        this.Name = "ColorSquare";
        this.Size = new System.Drawing.Size(148, 35);
        this.ResumeLayout(false);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }


    public int SegmentCount()
    {
        return this.segmentCount;
    }

    /// <summary>
    /// Rejects zero or negative counts. Otherwise it replaces both lists with new ones of that
    /// length, all red and unlit, so lists obtained earlier are no longer the ones drawn.
    /// </summary>
    public void SegmentCount(int value)
    {
        if (value <= 0)
        {
            throw new ArgumentOutOfRangeException(@"Non-null positive value expected for number of colors");
        }
        else
        {
            this.segmentCount = value;
            this.segmentColors = new List<Color>(Enumerable.Repeat<Color>(DefaultSegmentColor, this.segmentCount));
            this.litSegments = new List<bool>(Enumerable.Repeat(false, this.segmentCount));
            return;
        }
    }

    /// <summary>
    /// Returns the live list, so edits to it change what the next paint shows.
    /// </summary>
    public List<Color> SegmentColors()
    {
        return this.segmentColors;
    }

    public List<bool> SegmentLit()
    {
        return this.litSegments;
    }

    public Color OffColor()
    {
        return this.offColor;
    }

    public void OffColor(Color value)
    {
        this.offColor = value;
    }


    public Color BorderColor()
    {
        return this.borderColor;
    }


    public void BorderColor(Color value)
    {
        this.borderColor = value;
    }


    public int SegmentSize()
    {
        return this.squareWidth;
    }

    public void SegmentSize(int value)
    {
        this.squareWidth = value;
    }

    /// <summary>
    /// The background is captured each time visibility changes; OnPaint draws it whenever
    /// BackgroundRenderer.Background returns one.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);
        this.backgroundRenderer.RenderBackground(this);
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
    }
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        Bitmap backBmp = this.backgroundRenderer.Background();
        if (backBmp != null)
        {
            e.Graphics.DrawImage(backBmp, 0, 0, backBmp.Width, backBmp.Height);
        }

        Size controlSize = this.Size;
        // Equal gaps go before, between and after the squares. At 148x35 with 3 squares of 5,
        // space is (148-15)/4 = 33, the squares start at x 33, 71 and 109, and their top is at 15.
        int space = (int)((float)(controlSize.Width - this.SegmentCount() * this.SegmentSize()) / (float)(this.SegmentCount() + 1));
        int squareTop = (controlSize.Height - this.SegmentSize()) / 2;

        // When the squares do not fit, the whole control is filled red instead.
        if (space <= 0 || squareTop <= 0)
        {
            using (SolidBrush brush = new SolidBrush(Color.Red))
            {
                e.Graphics.FillRectangle(brush, this.ClientRectangle);
            }
            return;
        }

        using (Pen pen = new Pen(this.BorderColor(), 1))
        {
            for (int i = 0; i < this.SegmentCount(); i++)
            {
                Rectangle rect = new Rectangle();
                rect.X = space * (i + 1) + i * this.SegmentSize();
                rect.Y = squareTop;
                rect.Width = this.SegmentSize();
                rect.Height = this.SegmentSize();

                // Each square is filled, then outlined in the border color.
                using (Brush brush = (this.SegmentLit()[i]) ? (new SolidBrush(this.SegmentColors()[i])) : (new SolidBrush(this.OffColor())))
                {
                    e.Graphics.FillRectangle(brush, rect);
                    e.Graphics.DrawRectangle(pen, rect);
                }
            }
        }
    }
}

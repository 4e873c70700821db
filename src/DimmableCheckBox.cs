/*
 * A CheckBox that can be dimmed. While dimmed it ignores clicks, and its text colour is darkened
 * by 100 per RGB channel, clamped at zero. Undimming restores a saved colour. Through IRadioSource
 * it exposes the checked state as an integer 0 or 1 with a fixed range of 0 to 1 and step 1. Each
 * change of visibility redraws its background through a BackgroundRenderer.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

public sealed class DimmableCheckBox : CheckBox, IRadioSource
{
    public DimmableCheckBox()
    {
        this.SuspendLayout();

        this.DoubleBuffered = true;

        InitializeComponent();

        this.backgroundRenderer = new BackgroundRenderer();

        this.ResumeLayout();
    }

    protected override void OnForeColorChanged(EventArgs e)
    {
        base.OnForeColorChanged(e);

        // Only the first colour seen is kept, because the field is no longer Color.Empty
        // afterwards; later changes, including the darkened colour, never replace it.
        if (this.foreColorBeforeDisable == Color.Empty)
        {
            this.foreColorBeforeDisable = this.ForeColor;
        }
    }

    /// <summary>
    /// Returns true while the box is not dimmed.
    /// </summary>
    public bool Undimmed()
    {
        return this.undimmed;
    }

    public void Undimmed(bool value)
    {
        this.undimmed = value;
        if (!this.undimmed)
        {
            // An inherited colour raised no change, so it is kept here before it is darkened.
            if (this.foreColorBeforeDisable == Color.Empty)
            {
                this.foreColorBeforeDisable = this.ForeColor;
            }

            const int colorChange = 100;

            // Worked example: R 150 becomes 50, while R 80 gives -20 and is clamped to 0; alpha is
            // kept unchanged.
            int r = this.ForeColor.R - colorChange; r = (r < 0) ? 0 : r;
            int g = this.ForeColor.G - colorChange; g = (g < 0) ? 0 : g;
            int b = this.ForeColor.B - colorChange; b = (b < 0) ? 0 : b;
            this.ForeColor = Color.FromArgb(this.ForeColor.A, r, g, b);
        }
        else
        {
            this.ForeColor = this.foreColorBeforeDisable;
        }
    }

    protected override void OnClick(EventArgs e)
    {
        // Returning before base.OnClick stops the check state from toggling and Click handlers
        // from running.
        if (!this.undimmed)
        {
            return;
        }

        base.OnClick(e);
    }

    protected override void OnVisibleChanged(EventArgs e) 
    { 
        base.OnVisibleChanged(e);

        this.backgroundRenderer.RenderBackground(this);
    }

    #region IRadioSource Members

    /// <summary>
    /// Value maps Checked to 1 or 0; the setter ignores any value other than 0 and 1.
    /// </summary>
    public int Value
    {
        get
        {
            if (base.Checked)
            {
                return 1;
            }

            return 0;
        }
        set
        {
            if (value == 1)
            {
                base.Checked = true;
            }
            else if (value == 0)
            {
                base.Checked = false;
            }
        }
    }

    /// <summary>
    /// The range is fixed, so the Minimum, Maximum and Step setters discard their value.
    /// </summary>
    public int Minimum
    {
        get { return 0; }
        set { }
    }

    public int Maximum
    {
        get { return 1; }
        set { }
    }

    public int Step
    {
        get { return 1; }
        set { }
    }

    public int Divisor { get; set; }

    #endregion

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
    }

    private System.ComponentModel.IContainer components;
    private BackgroundRenderer backgroundRenderer;
    /// <summary>
    /// Starts undimmed, so clicks work until Undimmed(false) is called.
    /// </summary>
    private bool undimmed = true;
    private Color foreColorBeforeDisable = Color.Empty; 
}

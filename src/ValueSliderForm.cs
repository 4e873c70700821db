/*
 * Shows a fixed tool window holding one Segment control and passes both of its change events to
 * the controller's SeqChange, whose first argument tells the two events apart.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

public sealed class ValueSliderForm : Form
{
    private ControllerBase controller;
    private IContainer components = null;
    private Segment segment;
    public ValueSliderForm(ControllerBase controller)
    {
        InitializeComponent();
        this.controller = controller;
    }
    private void OnSegmentSeqValueChanged(object sender, SegmentEventArgs e)
    {
        controller.SeqChange(false, e);
    }

    /// <summary>
    /// Slide index changes pass true; sequence value changes pass false.
    /// </summary>
    private void OnSlideIndexValueChanged(object sender, SegmentEventArgs e)
    {
        controller.SeqChange(true, e);
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    private void InitializeComponent()
    {

        // 'segment' Segment Control.
        this.segment = new Segment();
        this.SuspendLayout();

        this.segment.Anchor = ((AnchorStyles)(AnchorStyles.Left | AnchorStyles.Right));
        this.segment.AutoSendCC = 108;
        this.segment.Location = new Point(12, 5);
        this.segment.MidiChannel = 24;
        this.segment.Name = "segment";
        this.segment.Outline = Color.FromArgb(251, 83, 82);
        this.segment.Size = new Size(688, 79);
        this.segment.TabIndex = 0;
        this.segment.SeqValueChanged += new EventHandler<SegmentEventArgs>(this.OnSegmentSeqValueChanged);
        this.segment.SlideIndexValueChanged += new EventHandler<SegmentEventArgs>(this.OnSlideIndexValueChanged);

        // Form.
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = Color.FromArgb(52, 56, 62);
        this.ClientSize = new Size(712, 91);
        this.ControlBox = false;
        this.Controls.Add(this.segment);
        this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "XplorerLive";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.Text = "XplorerLive";
        this.ResumeLayout(false);
    }
}

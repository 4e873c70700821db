using System;
using System.Drawing;
using System.Windows.Forms;

public sealed partial class SliderControl : UserControl, IRadioSource
{
    /// <summary>
    /// The minimum may be larger than the maximum, which gives a reversed range; drawing, clamping
    /// and mapping all allow for it.
    /// </summary>
    private double valueMinimum;
    private double valueMaximum = 100.0;
    private double valueActual = 50.0;
    private bool mouseIsDown = false;
    /// <summary>
    /// The value this slider last reported, so a move within the same value is not reported again.
    /// </summary>
    private int lastValue;
    private EventHandler valueChanged;

    public SliderControl()
    {
        this.SuspendLayout();

        // Double buffering alone does not cover the WM_ERASEBKGND painting done in WndProc, which
        // draws through its own bitmap.
        DoubleBuffered = true;

        // Initialize controls
        Slider_InitializeComponent();

        this.ResumeLayout();
    }

    private int step = 1;
    public int Step
    {
        get { return this.step; }
        set
        {
            // Zero or negative steps are ignored; a zero step would divide by zero when the value
            // is snapped.
            if (value > 0)
            {
                this.step = value;
            }
        }
    }

    public int Divisor { get; set; }

    static SliderControl()
    {
    }

    void Slider_Load(object sender, EventArgs e)
    {
        // A 0..0 range counts as unset and is given a default by orientation, reversed to 100..0
        // for vertical, so the top of the track reads highest.
        if (this.valueMinimum == 0.0 && this.valueMaximum == 0.0)
        {
            this.valueActual = 50.0;
            if (this.GetOrientation() == Orientation.Horizontal)
            {
                this.valueMinimum = 0.0;
                this.valueMaximum = 100.0;
            }
            else
            {
                this.valueMinimum = 100.0;
                this.valueMaximum = 0.0;
            }
        }
    }

    /// <summary>
    /// Redraws the control.
    /// </summary>
    /// <param name="m"></param>
    protected override void WndProc(ref Message m)
    {
        // All painting happens while the background is erased; every other message goes to the
        // base handler.
        if (m.Msg != 0x0014) // WM_ERASEBKGND message value - 20(0x14)
        {
            base.WndProc(ref m);
            return;
        }

        #region Drawing Code Below

        // Use a Bitmap to avoid flickering
        Bitmap bitmap = new Bitmap(this.Width, this.Height);
        Graphics image = Graphics.FromImage(bitmap);

        SolidBrush solidBrush = new SolidBrush(this.BackColor);
        image.FillRectangle(solidBrush, 0, 0, this.Width, this.Height);
        solidBrush.Dispose();

        Pen sliderMediumGroove = new Pen(System.Drawing.Color.FromArgb(95, 140, 180));
        Pen sliderBlackenedMediumGroove = new Pen(System.Drawing.Color.FromArgb(55, 60, 74));
        Pen sliderDeepSpaceGroove = new Pen(System.Drawing.Color.FromArgb(21, 56, 152));
        Pen sliderBottomHousingOutline = new Pen(System.Drawing.Color.FromArgb(0, 0, 0));
        Pen sliderMediumHighlight = new Pen(System.Drawing.Color.FromArgb(99, 130, 208));
        Pen sliderDarkest = new Pen(System.Drawing.Color.FromArgb(87, 94, 110));

        Rectangle clientRect;

        // Is this a vertical or horizontal slider?
        if (this.GetOrientation() == Orientation.Horizontal)
        {
            // Draw Horizontal Handle
            clientRect = this.ClientRectangle;
            // The groove is three lines thick, centred at midpoint-1, midpoint and midpoint+1.
            int midpoint = clientRect.Height / 2;

            // Draw groove depending on whether the range is reversed
            if (this.Minimum > this.Maximum)
            {
                // Draw line down the middle of the control up to the divider (2px)
                image.DrawLine(sliderBlackenedMediumGroove, new Point(1, midpoint - 1), new Point(this.sliderRemote.Left + (this.sliderRemote.Width / 2), midpoint - 1));
                image.DrawLine(sliderMediumGroove, new Point(this.sliderRemote.Left + 1 + (this.sliderRemote.Width / 2), midpoint - 1), new Point(this.ClientRectangle.Width - 2, midpoint - 1));  // x2 is the width (bottom line)

                image.DrawLine(sliderBottomHousingOutline, new Point(1, midpoint), new Point(this.sliderRemote.Left + (this.sliderRemote.Width / 2), midpoint)); // x2 is the width (bottom line)
                image.DrawLine(sliderDeepSpaceGroove, new Point(this.sliderRemote.Left + 1 + (this.sliderRemote.Width / 2), midpoint), new Point(this.ClientRectangle.Width - 2, midpoint)); // x2 is the width (bottom line)
                
                image.DrawLine(sliderDarkest, new Point(1, midpoint + 1), new Point(this.sliderRemote.Left + (this.sliderRemote.Width / 2), midpoint + 1)); // x2 is the width (bottom line)
                image.DrawLine(sliderMediumHighlight, new Point(this.sliderRemote.Left + 1 + (this.sliderRemote.Width / 2), midpoint + 1), new Point(this.ClientRectangle.Width - 2, midpoint + 1)); // x2 is the width (bottom line)
            }
            else
            {
                image.DrawLine(sliderMediumGroove, new Point(1, midpoint - 1), new Point(this.sliderRemote.Left + (this.sliderRemote.Width / 2), midpoint - 1)); // 1 pixel less on each side so brushes don't overlap
                image.DrawLine(sliderBlackenedMediumGroove, new Point(this.sliderRemote.Left + 1 + (this.sliderRemote.Width / 2), midpoint - 1), new Point(this.ClientRectangle.Width - 2, midpoint - 1)); // right brush = 1 pixel less at end so image doesn't stretch off (x2 is the width)

                image.DrawLine(sliderDeepSpaceGroove, new Point(1, midpoint), new Point(this.sliderRemote.Left + (this.sliderRemote.Width / 2), midpoint)); // 1 pixel less on each side so brushes don't overlap
                image.DrawLine(sliderBottomHousingOutline, new Point(this.sliderRemote.Left + 1 + (this.sliderRemote.Width / 2), midpoint), new Point(this.ClientRectangle.Width - 2, midpoint)); // right brush = 1 pixel less at end so image doesn't stretch off (x2 is the width)

                image.DrawLine(sliderMediumHighlight, new Point(1, midpoint + 1), new Point(this.sliderRemote.Left + (this.sliderRemote.Width / 2), midpoint + 1)); // 1 pixel less on each side so brushes don't overlap
                image.DrawLine(sliderDarkest, new Point(this.sliderRemote.Left + 1 + (this.sliderRemote.Width / 2), midpoint + 1), new Point(this.ClientRectangle.Width - 2, midpoint + 1)); // right brush = 1 pixel less at end so image doesn't stretch off (x2 is the width)
            }

            // Housing Caps

            // Left
            image.DrawLine(sliderBlackenedMediumGroove, new Point(0, midpoint - 1), new Point(0, midpoint + 1)); // x2 / Thickness = 3 pixels

            // Right
            image.DrawLine(sliderDarkest, new Point(this.ClientRectangle.Width - 1, midpoint - 1), new Point(this.ClientRectangle.Width - 1, midpoint + 1)); // x2 / Thickness = 3 pixels
        }
        else
        {
            // Draw Vertical Slider

            clientRect = this.ClientRectangle; // this.ClientRectangle.Width depends on current width
            int midpoint = clientRect.Width / 2;

            // Draw groove depending on whether the range is reversed
            if (this.Minimum > this.Maximum)
            {
                // Draw line down the middle of the control up to the divider (2px)
                image.DrawLine(sliderBlackenedMediumGroove, new Point(midpoint - 1, 1), new Point(midpoint - 1, this.sliderRemote.Top + this.sliderRemote.Width / 2));
                image.DrawLine(sliderMediumGroove, new Point(midpoint - 1, this.sliderRemote.Top + 1 + this.sliderRemote.Width / 2), new Point(midpoint - 1, this.ClientRectangle.Height - 2));  // y2 is the height (bottom line)

                image.DrawLine(sliderBottomHousingOutline, new Point(midpoint, 1), new Point(midpoint, this.sliderRemote.Top + this.sliderRemote.Width / 2));
                image.DrawLine(sliderDeepSpaceGroove, new Point(midpoint, this.sliderRemote.Top + 1 + this.sliderRemote.Width / 2), new Point(midpoint, this.ClientRectangle.Height - 2));  // y2 is the height (bottom line)

                image.DrawLine(sliderDarkest, new Point(midpoint + 1, 1), new Point(midpoint + 1, this.sliderRemote.Top + this.sliderRemote.Width / 2));
                image.DrawLine(sliderMediumHighlight, new Point(midpoint + 1, this.sliderRemote.Top + 1 + this.sliderRemote.Width / 2), new Point(midpoint + 1, this.ClientRectangle.Height - 2));
            }
            else
            {
                image.DrawLine(sliderMediumGroove, new Point(midpoint - 1, 1), new Point(midpoint - 1, this.sliderRemote.Top + this.sliderRemote.Width / 2)); // 1 pixel less on each side so brushes don't overlap
                image.DrawLine(sliderBlackenedMediumGroove, new Point(midpoint - 1, this.sliderRemote.Top + 1 + this.sliderRemote.Width / 2), new Point(midpoint - 1, this.ClientRectangle.Height - 2)); // bottom brush = 1 pixel less at end so image doesn't stretch off

                image.DrawLine(sliderDeepSpaceGroove, new Point(midpoint, 1), new Point(midpoint, this.sliderRemote.Top + this.sliderRemote.Width / 2)); // 1 pixel less on each side so brushes don't overlap
                image.DrawLine(sliderBottomHousingOutline, new Point(midpoint, this.sliderRemote.Top + 1 + this.sliderRemote.Width / 2), new Point(midpoint, this.ClientRectangle.Height - 2)); // bottom brush = 1 pixel less at end so image doesn't stretch off

                image.DrawLine(sliderMediumHighlight, new Point(midpoint + 1, 1), new Point(midpoint + 1, this.sliderRemote.Top + this.sliderRemote.Width / 2)); // 1 pixel less on each side so brushes don't overlap
                image.DrawLine(sliderDarkest, new Point(midpoint + 1, this.sliderRemote.Top + 1 + this.sliderRemote.Width / 2), new Point(midpoint + 1, this.ClientRectangle.Height - 2)); // bottom brush = 1 pixel less at end so image doesn't stretch off
            }

            // Draw slider housing caps
            image.DrawLine(sliderBlackenedMediumGroove, new Point(midpoint - 1, 0), new Point(midpoint + 1, 0)); // Thickness = 3 pixels
            image.DrawLine(sliderDarkest, new Point(midpoint - 1, this.ClientRectangle.Height - 1), new Point(midpoint + 1, this.ClientRectangle.Height - 1)); // Thickness = 3 pixels
        }

        // Draw the handle, with its magenta background made transparent
        System.Drawing.Bitmap backgroundImage = new System.Drawing.Bitmap(sliderRemote.BackgroundImage);
        // Magenta (255, 0, 255) in the handle image is made transparent so the groove shows around
        // the handle.
        backgroundImage.MakeTransparent(Color.FromArgb(255, 0, 255));

        System.Drawing.Rectangle source = new System.Drawing.Rectangle(0, 0, sliderRemote.Width, sliderRemote.Height);
        System.Drawing.Rectangle destination = new System.Drawing.Rectangle(sliderRemote.Left, sliderRemote.Top, sliderRemote.Width, sliderRemote.Height);
        image.DrawImage(backgroundImage, destination, source, GraphicsUnit.Pixel);

        backgroundImage.Dispose();

        // Release allocations
        sliderMediumGroove.Dispose();
        sliderBlackenedMediumGroove.Dispose();
        sliderDeepSpaceGroove.Dispose();
        sliderBottomHousingOutline.Dispose();
        sliderMediumHighlight.Dispose();
        sliderDarkest.Dispose();

        image.Dispose();

        // Create a new graphics object from the hDC.
        image = Graphics.FromHdc(m.WParam);

        // Render buffered bitmap onto the hDC
        image.DrawImage(bitmap, 0, 0);
        image.Dispose();

        #endregion

        bitmap.Dispose();
    }

    /// <summary>
    /// Lock-free add: Delegate.Combine makes a new list, and the CompareExchange loop retries until
    /// no other thread has swapped the field in between.
    /// </summary>
    public void AddValueChanged(EventHandler value)
    {
        EventHandler eventHandler = this.valueChanged;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler value2 = (EventHandler)Delegate.Combine(eventHandler2, value);
            eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.valueChanged, value2, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Same lock-free retry loop as AddValueChanged, using Delegate.Remove.
    /// </summary>
    public void RemoveValueChanged(EventHandler value)
    {
        EventHandler eventHandler = this.valueChanged;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler value2 = (EventHandler)Delegate.Remove(eventHandler2, value);
            eventHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.valueChanged, value2, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Without subscribers, the change is sent to the owner window as WM_COMMAND carrying this
    /// control's handle, so a native host still gets it.
    /// </summary>
    private void onValueChanged()
    {
        if (this.valueChanged != null)
        {
            this.valueChanged(this, new EventArgs());
        }
        else
        {
            const int WM_COMMAND = 0x0111;
            NativeMethods.SendMessage(NativeMethods.GetOwnerWindow(), WM_COMMAND, (uint)(int)this.Handle, (int)this.Handle);
        }
    }

    private void Slider_TrackCursor()
    {
        // The cursor is read directly instead of from the event arguments, because the events come
        // from both this control and the handle, each in its own coordinates.
        Point point = this.PointToClient(Cursor.Position);

        if (this.GetOrientation() == Orientation.Horizontal)
        {
            // Horizontal Slider

            // Make sure we stay inside the boundries of our control
            this.sliderRemote.Left = Math.Min(Math.Max(point.X - sliderRemote.Width / 2, 0), sliderRemote.Parent.Width - sliderRemote.Width);

            // Get Slider values
            Rectangle clientRect = this.ClientRectangle;
            int pixelRange = clientRect.Width - this.sliderRemote.Width;
            // Value per pixel. For a width of 109 with a 9-pixel handle and range 0..100, ratio is
            // 1.0; a reversed range gives a negative ratio.
            double ratio = (this.valueMaximum - this.valueMinimum) / pixelRange;

            // Position pixels with value
            this.valueActual = ratio * this.sliderRemote.Left + this.valueMinimum;
        }
        else
        {
            // Vertical Slider

            // Make sure we stay inside the boundries of our control
            this.sliderRemote.Top = Math.Min(Math.Max(point.Y - sliderRemote.Height / 2, 0), sliderRemote.Parent.Height - sliderRemote.Height);

            // Get Slider values
            Rectangle clientRect = this.ClientRectangle;
            int pixelRange = clientRect.Height - this.sliderRemote.Height;
            double ratio = (this.valueMaximum - this.valueMinimum) / pixelRange;

            // Position pixels with value
            this.valueActual = ratio * this.sliderRemote.Top + this.valueMinimum;
        }

        // Round our actual value... so it returns an int and we do our comparison off just that.

        int finalreturn = (int)(this.valueActual / this.step);
        finalreturn *= this.step; 
        // Setting Value clamps it and moves the handle to the snapped spot, so it jumps between
        // step positions instead of following every pixel.
        this.Value = finalreturn;

        // Don't invoke every pixel move.
        if (this.lastValue != finalreturn)
        {
            this.Invalidate();
            this.onValueChanged();
            this.lastValue = finalreturn;
        }
    }

    private void Slider_MouseMove(object sender, MouseEventArgs e)
    {
        if (this.mouseIsDown)
        {
            this.Slider_TrackCursor();
            // The tooltip shows the unsnapped value, which can differ from Value when Step is
            // above 1.
            this.ToolTip.SetToolTip(this, ((int)this.valueActual).ToString());
        }
    }

    private void Slider_InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        this.ToolTip = new ToolTip(this.components);
        this.sliderRemote = new PictureBox();
        ((System.ComponentModel.ISupportInitialize)(this.sliderRemote)).BeginInit();
        this.SuspendLayout();
        // 
        // remote
        // 
        this.sliderRemote.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.sliderRemote.BackgroundImage = ImageResources.PrimaryBitmap();
        this.sliderRemote.BackgroundImageLayout = ImageLayout.None;
        this.sliderRemote.Location = new System.Drawing.Point(0, 70);
        this.sliderRemote.Margin = new System.Windows.Forms.Padding(0);
        this.sliderRemote.Name = "remote";
        this.sliderRemote.Size = new System.Drawing.Size(9, 9);
        this.sliderRemote.TabIndex = 3;
        this.sliderRemote.TabStop = false;
        this.sliderRemote.Visible = false;
        this.sliderRemote.MouseMove += new MouseEventHandler(this.Slider_MouseMove);
        this.sliderRemote.MouseDown += new MouseEventHandler(this.Slider_RemoteMouseDown);
        this.sliderRemote.MouseUp += new MouseEventHandler(this.Slider_MouseUp);

        // 
        // Slider
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackColor = System.Drawing.Color.FromArgb(70, 77, 95);
        this.Controls.Add(this.sliderRemote);
        this.DoubleBuffered = true;
        this.Margin = new System.Windows.Forms.Padding(0);
        this.MinimumSize = new System.Drawing.Size(9, 9);
        this.Name = "Slider";
        this.Size = new System.Drawing.Size(9, 150);

        // Register event handlers
        this.Load += new System.EventHandler(this.Slider_Load);
        this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Slider_MouseMove);
        this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Slider_MouseDown);
        this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Slider_MouseUp);

        ((System.ComponentModel.ISupportInitialize)(this.sliderRemote)).EndInit();
        this.ResumeLayout(false);
    }

    private void Slider_RemoteMouseDown(object sender, MouseEventArgs e)
    {
        this.mouseIsDown = true;
    }

    private void Slider_MouseDown(object sender, MouseEventArgs e)
    {
        this.mouseIsDown = true;
        this.Slider_TrackCursor();
    }

    private void Slider_MouseUp(object sender, MouseEventArgs e)
    {
        this.mouseIsDown = false;
        this.ToolTip.SetToolTip(this, string.Empty);
    }

    /// <summary>
    /// Get the spatial position of the slider - whether it's up and down, or left and right
    /// </summary>
    public Orientation GetOrientation()
    {
        Orientation direction = Orientation.Vertical;
        // Orientation comes only from the shape: wider than tall is horizontal, and a square
        // control counts as vertical.
        if (this.Width > this.Height)
        {
            return Orientation.Horizontal;
        }

        return direction;
    }

    public int Minimum
    {
        // The range is stored as double for the pixel mapping but read back truncated to int.
        get { return (int)this.valueMinimum; }
        set
        {
            this.valueMinimum = (double)value;
            this.Slider_UpdateRemote();
        }
    }

    public int Maximum
    {
        get { return (int)this.valueMaximum; }
        set
        {
            this.valueMaximum = (double)value;
            this.Slider_UpdateRemote();
        }
    }

    public int Value
    {
        get {
            return (int)this.valueActual;
        }

        set
        {
            // Clamping takes the smaller bound as the floor, so it works on a reversed range as
            // well.
            if (this.Maximum > this.Minimum)
            {
                this.valueActual = Math.Max(Math.Min((double)value, this.Maximum), this.Minimum);
            }
            else
            {
                this.valueActual = Math.Max(Math.Min((double)value, this.Minimum), this.Maximum);
            }
            this.Slider_UpdateRemote();
        }
    }

    private void Slider_UpdateRemote()
    {
        // Get Slider values
        if ( this.GetOrientation() == Orientation.Horizontal)
        {

            Rectangle clientRect = this.ClientRectangle;
            int pixelRange = clientRect.Width - this.sliderRemote.Width;
            // Equal bounds give a ratio of 0, which is checked before dividing; a handle as large
            // as the track gives a zero pixel range and an infinite or NaN ratio.
            double ratio = (this.valueMaximum - this.valueMinimum) / pixelRange;

            // Avoid possible DivideByZero exception
            if (ratio == 0)
            {
                this.sliderRemote.Left = 0;
            }
            else
            {
                // Position pixels with value
                this.sliderRemote.Left = (int)((this.valueActual - this.valueMinimum) / ratio);
            }
        }
        else
        {
            // Vertical control

            Rectangle clientRect = this.ClientRectangle;
            int pixelRange = clientRect.Height - this.sliderRemote.Height;
            double ratio = (this.valueMaximum - this.valueMinimum) / pixelRange;

            // Avoid possible DivideByZero exception
            if (ratio == 0)
            {
                this.sliderRemote.Top = 0;
            }
            else
            {
                // Position pixels with value
                this.sliderRemote.Top = (int)((this.valueActual - this.valueMinimum) / ratio);
            }
        }

        // Redraw control
        this.Invalidate();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private System.ComponentModel.IContainer components;
    private PictureBox sliderRemote;
    private ToolTip ToolTip;
}

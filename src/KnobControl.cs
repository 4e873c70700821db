/*
 * Draws a round dial whose value the user picks with the mouse or the number keys, and raises a
 * value-changed callback when the user picks one. Values are held internally as lastValue in a
 * range that starts at 0. A negative Minimum is stored as minusOffset and added back on every read
 * and write, which makes the public range symmetric around zero. Each paint composes the whole
 * frame in the offscreen bitmap bmBackGround, starting from bmBackBmp, the copy of the parent's
 * background that GrabParentBitmap takes on load and resize, then copies the frame to the screen
 * in one call. Mouse handlers turn a point into a value through NewPosition, and SetNewValue
 * stores it, repaints and raises the callback; the Value setter repaints without raising it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Only user input, which goes through SetNewValue, raises the value-changed callback; the range,
/// Value and tick setters do not.
/// </summary>
public sealed class KnobControl : UserControl, IRadioSource
{
    /// <summary>
    /// Geometry and the offscreen bitmap are built here from the default size and rebuilt by
    /// OnResize when the size changes; the three styles route all painting through OnPaint.
    /// </summary>
    public KnobControl()
    {
        this.SuspendLayout();
        this.DoubleBuffered = true;
        this.FillBackGroundBmp();
        this.InitializeComponent();

        this.SetStyle(ControlStyles.DoubleBuffer, true);
        this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        this.SetStyle(ControlStyles.UserPaint, true);

        this.ResumeLayout();
    }

    /// <summary>
    /// Keys 1 to 9, 0 and '[' in that order. A key's index in this list is the index of the tick it
    /// selects in OnKeyDown, so '[' can reach only the eleventh tick of a symmetric range.
    /// </summary>
    private static List<int> supportedKeysForValueLabels = new List<int> { (int)Keys.D1, (int)Keys.D2, (int)Keys.D3, (int)Keys.D4, (int)Keys.D5, (int)Keys.D6, (int)Keys.D7, (int)Keys.D8, (int)Keys.D9, (int)Keys.D0, (int)Keys.OemOpenBrackets };

    /// <summary>
    /// Shared by every knob and created in CreateEssentialObjects; a disposed knob disposes them,
    /// and the next knob to paint creates them again.
    /// </summary>
    private static Pen penBG = null;
    private static Pen penHandleBar = null;

    public delegate void ValueChangedHandler(object sender);
    /// <summary>
    /// Multicast callback kept by AddValueChanged and RemoveValueChanged and invoked by
    /// RaiseValueChanged.
    /// </summary>
    ValueChangedHandler valueChanged;

    /// <summary>
    /// Vertical drag anchor: the pointer position and the internal value at mouse-down, which
    /// NewPosition measures the drag from.
    /// </summary>
    Point lastHandlePosition = Point.Empty;
    int initialValue = Int32.MinValue;

    /// <summary>
    /// Current value in internal units, starting at minValue; the public Value subtracts
    /// minusOffset, so with Minimum -50 a Value of 10 is stored as 60.
    /// </summary>
    int lastValue;

    int minValue = 0;
    int maxValue = 255;
    /// <summary>
    /// Magnitude of a negative Minimum, or 0 otherwise; while it is non-zero, minValue is 0 and
    /// maxValue is twice this value.
    /// </summary>
    int minusOffset;

    /// <summary>
    /// Last value a drag reported, so OnMouseMove calls SetNewValue only when the value actually
    /// changes.
    /// </summary>
    int newValue = Int32.MinValue;
    /// <summary>
    /// Values in public units that the number keys jump to: 11 entries for a symmetric range, 10
    /// otherwise.
    /// </summary>
    int[] tickPositions;

    /// <summary>
    /// Set while the pointer is over the control; key presses are ignored otherwise.
    /// </summary>
    bool IsInsideClient;

    /// <summary>
    /// True from a mouse-down inside the client area until mouse-up; it enables drag tracking and
    /// switches the arc to its mouse-held color.
    /// </summary>
    bool MouseHold = false;

    DragMode dragMode;

    Color mainColor = KnobPalette.MainColor;
    Color HandleStrokeColor = KnobPalette.HandleStrokeColor;
    Color HandleBarColor = KnobPalette.HandleBarColor;
    Color pointerColor = KnobPalette.PointerColor;
    Color HandleColor = KnobPalette.HandleColor;

    /// <summary>
    /// bmBackBmp holds the copied parent background; bmBackGround is the frame composed on each
    /// paint and drawn into through grfxBkGnd.
    /// </summary>
    Bitmap bmBackBmp;
    Bitmap bmBackGround;

    /// <summary>
    /// Dial geometry from FillBackGroundBmp; rclEllipse is the dial and ptsCenter its centre, which
    /// NewPosition measures angles from.
    /// </summary>
    PointF ptsCenter;
    RectangleF rclBounds;
    RectangleF rclEllipse;

    Graphics grfxBkGnd;

    IContainer components;


    /// <summary>
    /// Adds a handler without a lock. It combines against a snapshot and retries whenever
    /// CompareExchange finds that another thread replaced the field in between, so concurrent adds
    /// are not lost.
    /// </summary>
    public void AddValueChanged(ValueChangedHandler e)
    {
        ValueChangedHandler current_value = this.valueChanged;
        ValueChangedHandler original_value;
        do
        {
            original_value = current_value;
            ValueChangedHandler new_value = (ValueChangedHandler)Delegate.Combine(original_value, e);
            current_value = Interlocked.CompareExchange(ref this.valueChanged, new_value, original_value);
        }
        while (current_value != original_value);
    }

    /// <summary>
    /// Same retry loop as AddValueChanged; removing a handler that was never added leaves the list
    /// as it was.
    /// </summary>
    public void RemoveValueChanged(ValueChangedHandler e)
    {
        ValueChangedHandler current_value = this.valueChanged;
        ValueChangedHandler original_value;
        do
        {
            original_value = current_value;
            ValueChangedHandler new_value = (ValueChangedHandler)Delegate.Remove(original_value, e);
            current_value = Interlocked.CompareExchange(ref this.valueChanged, new_value, original_value);
        }
        while (current_value != original_value);
    }

    [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();

        this.SuspendLayout();

        this.DoubleBuffered = true;
        // 
        // KnobControl
        // 
        this.ResumeLayout(false);

    }
    /// <summary>
    /// Releases the offscreen graphics and bitmaps this knob owns, together with the shared pens.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            EnumNameFormatter.DisposeResource(this.components);

            EnumNameFormatter.DisposeResource(this.grfxBkGnd);
            EnumNameFormatter.DisposeResource(this.bmBackGround);
            EnumNameFormatter.DisposeResource(this.bmBackBmp);
            EnumNameFormatter.DisposeResource(penBG);
            EnumNameFormatter.DisposeResource(penHandleBar);
            penBG = null;
            penHandleBar = null;
        }
        base.Dispose(disposing);
    }

    // Properties:

    public int Minimum
    {
        get
        {
            if (minusOffset != 0)
            {
                return -1 * minusOffset;
            }
            else
            {
                return minValue;
            }
        }
        // A negative minimum switches to the offset form: for -50, minusOffset becomes 50 and the
        // internal range 0..100, which replaces any earlier maximum, so Minimum must be set before
        // Maximum. A non-negative minimum clears the offset but leaves maxValue unchanged. The
        // tick positions are rebuilt in both cases.
        set
        {
            if (value < 0)
            {
                minusOffset = Math.Abs(value);
                minValue = 0;
                maxValue = minusOffset * 2;
            }
            else
            {
                minusOffset = 0;
                minValue = value;
            }
            InitTickPositions();
        }
    }

    public int Maximum
    {
        // Converts back to public units: an internal 0..100 with offset 50 reads as 50.
        get
        {
            if (minusOffset != 0)
            {
                return maxValue - minusOffset;
            }
            else
            {
                return maxValue;
            }
        }
        // While a negative minimum is in force, the given value is ignored and the maximum stays
        // equal to |Minimum|; otherwise the value is stored as given.
        set
        {
            if (minusOffset != 0)
            {
                maxValue = minusOffset * 2;
            }
            else
            {
                maxValue = value;
            }
            InitTickPositions();
        }
    }

    /// <summary>
    /// With the setters above, this holds exactly when a negative Minimum has been set, because
    /// that forces Maximum to |Minimum|.
    /// </summary>
    private bool IsSymmetricRange()
    {
        return Minimum < 0 && Maximum > 0 && Math.Abs(Minimum) == Maximum;
    }

    /// <summary>
    /// Builds the key-jump targets. A symmetric range gets five even steps up from the minimum,
    /// then six from zero, so -50..50 gives -50,-40,-30,-20,-10,0,10,20,30,40,50. Any other range
    /// gets ten points with the steps rounded up and capped at Maximum, so 0..255 gives
    /// 0,29,57,85,114,142,170,199,227,255.
    /// </summary>
    private void InitTickPositions()
    {
        if (IsSymmetricRange())
        {
            tickPositions = new int[11];
            int numbersCountTillZeroPosition = 5;
            double step = (Math.Abs(Minimum) / (double)numbersCountTillZeroPosition);
            int startposition = Minimum;
            for (int i = 0; i < numbersCountTillZeroPosition; i++)
            {
                int newposition = startposition + (int)Math.Ceiling(i * step);
                tickPositions[i] = newposition;
            }

            double greaterStep = Maximum / (double)numbersCountTillZeroPosition;
            startposition = 0;
            for (int i = 5; i < 11; i++)
            {
                int newposition = startposition + (int)Math.Ceiling((i - 5) * greaterStep);
                tickPositions[i] = newposition > Maximum ? Maximum : newposition;
            }
        }
        else
        {
            tickPositions = new int[10];
            double step = (Maximum - Minimum) / (double)(tickPositions.Length - 1);
            int value = Minimum;
            for (int i = 0; i < tickPositions.Length; i++)
            {
                int newposition = value + (int)Math.Ceiling(i * step);
                tickPositions[i] = (newposition > Maximum ? Maximum : newposition);
            }
        }
    }

    public int Step
    {
        get
        {
            return 1;
        }
        set
        {
        }
    }

    public int Divisor { get; set; }

    /// <summary>
    /// The public value is lastValue minus minusOffset. The setter stores the value without
    /// clamping and repaints, but it does not raise the value-changed callback.
    /// </summary>
    public int Value
    {
        get
        {
            if (minusOffset != 0)
            {
                return lastValue - minusOffset;
            }
            else
            {
                return lastValue;
            }
        }
        set
        {
            if (minusOffset != 0)
            {
                lastValue = value + minusOffset;
            }
            else
            {
                lastValue = value;
            }
            this.Refresh();
        }
    }

    public DragMode Mode()
    {
        return dragMode;
    }

    public void Mode(DragMode value)
    {
        dragMode = value;
    }

    /// <summary>
    /// Returns the live array, not a copy.
    /// </summary>
    public int[] TickPositions()
    {
        return tickPositions;
    }

    /// <summary>
    /// Ignores null, an array of the wrong length for the current range (11 when symmetric, 10
    /// otherwise) and any array with a value outside Minimum..Maximum. An accepted array is stored
    /// as given, not copied, and the next Minimum or Maximum set replaces it.
    /// </summary>
    public void TickPositions(int[] value)
    {
        if (value == null)
        {
            return;
        }
        if (IsSymmetricRange() && value.Length != 11)
        {
            return;
        }
        if (!IsSymmetricRange() && value.Length != 10)
        {
            return;
        }
        if ((value.Max() > Maximum) || (value.Min() < Minimum))
        {
            return;
        }
        tickPositions = value;
    }

    // Sets a new last value to be displayed (user chosen)
    private void SetNewValue(int value)
    {
        // Takes an internal value; a caller holding a public value adds minusOffset first, as
        // OnKeyDown does.
        lastValue = value;
        this.Refresh();
        this.RaiseValueChanged(this);
    }

    // Properties:
    public Color DialColor()
    {
        return mainColor;
    }

    public void DialColor(Color value)
    {
        mainColor = value;
        this.Refresh();
    }

    public Color PointerColor()
    {
        return pointerColor;
    }

    public void PointerColor(Color value)
    {
        pointerColor = value;
        this.Refresh();
    }

    /// <summary>
    /// Invokes every handler added through AddValueChanged, in order, with the given sender.
    /// </summary>
    protected void RaiseValueChanged(object sender)
    {
        if (valueChanged != null)
        {
            valueChanged(sender);
        }
    }

    /// <summary>
    /// Left empty so that no background erase happens before OnPaint.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics graph = e.Graphics;
        // The pens are static and another knob's Dispose may have released them, so they are
        // recreated here when needed.
        this.CreateEssentialObjects();

        // When ProcessGuard.IsRunningProcess returns true, only a solid rectangle in the pointer
        // color is drawn over the dial area, and painting stops.
        if (ProcessGuard.IsRunningProcess())
        {
            using (Brush brush_mono = new SolidBrush(pointerColor))
            {
                graph.FillRectangle(brush_mono, rclEllipse.X, rclEllipse.Y, rclEllipse.Width, rclEllipse.Height);
            }
            return;
        }

        // The frame starts from the copied parent background, which paints over the previous dial
        // drawing.
        if (bmBackBmp != null)
        {
            grfxBkGnd.DrawImage(this.bmBackBmp, 0, 0, bmBackBmp.Width, bmBackBmp.Height);
        }

        using (Brush brushg = new LinearGradientBrush(rclEllipse, EnumNameFormatter.ColorTransparent(this.DialColor(), 70), EnumNameFormatter.ColorShade(this.DialColor(), 70), LinearGradientMode.ForwardDiagonal))
        {
            using (Pen penArc = new Pen(this.MouseHold ? EnumNameFormatter.ColorTransparent(this.pointerColor, 70) : this.pointerColor))
            {
                using (Pen penHandleColor = new Pen(this.HandleColor))
                {
                    penArc.Width = 2;

                    grfxBkGnd.FillEllipse(brushg, rclEllipse);            // Closed figure, no need for a pen
                    grfxBkGnd.DrawEllipse(penBG, rclEllipse);             // Draw the actual figure (outline)

                    // The value ring is drawn 3 px outside the dial, because trueEllipse grows by
                    // the pen width on each side.
                    penHandleColor.Width = penArc.Width = 3;
                    RectangleF trueEllipse = rclEllipse;
                    trueEllipse.X -= penArc.Width;
                    trueEllipse.Y -= penArc.Width;
                    trueEllipse.Width += penArc.Width * 2;
                    trueEllipse.Height += penArc.Width * 2;
                    // The 270 degree dial starts at 135 degrees, and the arc runs from zero, or from
                    // the minimum when the range lies above zero. For 0..255 with Value 128 it
                    // spans 270*128/255 = 135 degrees, and the integer division happens before the
                    // conversion to float.
                    float sweepangle = 270 * (this.Value - Math.Max(this.Minimum, 0)) / Math.Abs(this.Maximum - this.Minimum);
                    // Moves the start of the arc to where zero sits: for -50..50 it is 135 +
                    // 270*50/100 = 270, straight up, and a Value of -25 gives a sweep of -67,
                    // drawn back toward the minimum.
                    float startAngle = 135 + 270 * ((1 / ((float)(this.Maximum - this.Minimum))) * (-1 * (float)Math.Min(this.Minimum, 0)));
                    grfxBkGnd.DrawEllipse(penHandleColor, trueEllipse);
                    grfxBkGnd.DrawArc(penArc, trueEllipse, startAngle, sweepangle);
                }
            }
        }

        // The handle bar runs from the rim point for lastValue to the dial centre; the finished
        // frame is then copied to the screen in one call.
        Point dot = this.GetDot();
        grfxBkGnd.DrawLine(penHandleBar, dot, new Point((int)rclEllipse.X + (int)(rclEllipse.Width / 2), (int)rclEllipse.Y + (int)(rclEllipse.Height / 2)));
        graph.DrawImage(this.bmBackGround, 0, 0, bmBackGround.Width, bmBackGround.Height);
    }
    /// <summary>
    /// MouseHold is set only for a press strictly inside the client rectangle; in Vertical mode,
    /// the anchor point and starting value are recorded on every press.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (ContainsPoint(new Point(e.X, e.Y), this.ClientRectangle))
        {
            MouseHold = true;
        }
        if (Mode() == DragMode.Vertical)
        {
            lastHandlePosition = new Point(e.X, e.Y);
            initialValue = this.lastValue;
        }
    }

    /// <summary>
    /// Rotational mode commits the release point only when it lies inside the control; Vertical
    /// mode always commits, measuring from the mouse-down anchor.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        MouseHold = false;
        if (Mode() == DragMode.Rotational)
        {
            if (ContainsPoint(new Point(e.X, e.Y), this.ClientRectangle))
            {
                SetNewValue(this.NewPosition(new Point(e.X, e.Y)));
            }
        }
        else
        {
            SetNewValue(this.NewPosition(new Point(e.X, e.Y)));
        }
        this.Cursor = Cursors.Default;
        this.Refresh();
    }

    /// <summary>
    /// Dragging updates the value live, and each change goes through SetNewValue, so handlers see
    /// every intermediate value.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
        if (MouseHold)
        {
            this.Cursor = Cursors.Hand;
            Point p = new Point(e.X, e.Y);

            int newPosition = this.NewPosition(p);

            if (newValue != newPosition)
            {
                newValue = newPosition;
                SetNewValue(newPosition);
            }
        }
    }

    /// <summary>
    /// Takes focus on hover so that key presses reach OnKeyDown without a click.
    /// </summary>
    protected override void OnMouseEnter(EventArgs e)
    {
        base.OnMouseEnter(e);

        IsInsideClient = true;
        this.Focus();
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        base.OnMouseLeave(e);

        IsInsideClient = false;
    }

    /// <summary>
    /// A number key jumps to its tick, converted to internal units. '[' is ignored unless the range
    /// is symmetric, because only then does an eleventh tick exist. Example: in -50..50, key 3
    /// selects tick -30, which is stored as 20.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);

        if (IsInsideClient)
        {
            int indexOfKey = supportedKeysForValueLabels.IndexOf(e.KeyValue);
            if (indexOfKey != -1)
            {
                if (!IsSymmetricRange() && (e.KeyValue == supportedKeysForValueLabels.Last()))
                {
                    return;
                }
                else
                {
                    this.SetNewValue(TickPositions()[indexOfKey] + minusOffset);
                }
            }
        }
    }

    /// <summary>
    /// Lays the dial out in the square of the shorter side with a 20% border, then recreates the
    /// offscreen bitmap at the full control size. For 100x80 the side is 80, so the dial sits at
    /// (16,16) with size 48 and centre (40,40).
    /// </summary>
    private void FillBackGroundBmp()
    {
        int shorterDimension = this.Width;
        if (this.Width > this.Height)
        {
            shorterDimension = this.Height;
        }

        const float Border = 0.2f;

        rclEllipse = new RectangleF(shorterDimension * Border, shorterDimension * Border, shorterDimension * (1 - 2 * Border), shorterDimension * (1 - 2 * Border));

        rclBounds = new RectangleF(2, 2, shorterDimension - 4, shorterDimension - 4);

        ptsCenter = new PointF(rclEllipse.X + rclEllipse.Width / 2, rclEllipse.Y + rclEllipse.Height / 2);

        // Initialize backgrnd picture

        EnumNameFormatter.DisposeResource(bmBackGround);
        // The old graphics and bitmap are released before being replaced, so a resize does not
        // keep the previous frame alive.
        EnumNameFormatter.DisposeResource(grfxBkGnd);

        bmBackGround = new Bitmap(this.Width, this.Height);
        grfxBkGnd = Graphics.FromImage(bmBackGround);
        grfxBkGnd.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
        grfxBkGnd.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
    }

    /// <summary>
    /// Geometry, the background copy and the frame must all follow the new size before the repaint,
    /// which reads all three.
    /// </summary>
    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);

        this.FillBackGroundBmp();
        this.GrabParentBitmap();
        this.Refresh();
    }

    private Point GetDot()
    {
        // Same angle mapping as the dial: the minimum sits at 135 degrees and the maximum 270
        // degrees further on.
        double angle = 270 * (lastValue - this.minValue) / (this.maxValue - this.minValue);
        angle = ((angle + 135) * Math.PI) / 180;

        // Places the point 2 px inside the rim. Angles grow clockwise on screen because the y axis
        // points down, so in 0..255 a value of 255 lands at 45 degrees, lower right.
        return new Point()
        {
            X = (int)(Math.Cos(angle) * (rclEllipse.Width / 2 - 2) + rclEllipse.X + rclEllipse.Width / 2),
            Y = (int)(Math.Sin(angle) * (rclEllipse.Width / 2 - 2) + rclEllipse.Y + rclEllipse.Height / 2)
        };
    }

    /// <summary>
    /// Turns a pointer position into an internal value clamped to minValue..maxValue. In Rotational
    /// mode, the angle is measured from the minimum's 135 degree position: straight left of the
    /// centre gives 45 degrees, which is 42 in 0..255, and straight right gives 225 degrees, which
    /// is 212. Points in the gap below the centre fall outside 0..270 and clamp to an end. In
    /// Vertical mode, each pixel above the anchor adds one unit, so a drag that starts at 50 and
    /// moves up 20 px gives 70.
    /// </summary>
    private int NewPosition(Point p)
    {
        int value = 0;
        if (Mode() == DragMode.Rotational)
        {
            double degree = 0.0d;
            if (p.X <= ptsCenter.X)
            {
                degree = (ptsCenter.Y - p.Y) / (ptsCenter.X - p.X);
                degree = Math.Atan(degree);
                degree = ((degree * 180) / Math.PI) + 45;
                value = (int)((degree * (maxValue - minValue)) / 270) + minValue;
            }
            else if (p.X > ptsCenter.X)
            {
                degree = (p.Y - ptsCenter.Y) / (p.X - ptsCenter.X);
                degree = Math.Atan(degree);
                degree = 225 + ((degree * 180) / Math.PI);
                value = (int)((degree * (maxValue - minValue)) / 270) + minValue;
            }
        }
        else
        {
            value = initialValue + (lastHandlePosition.Y - p.Y);
        }

        if (value > maxValue)
        {
            value = maxValue;
        }
        if (value < minValue)
        {
            value = minValue;
        }
        return value;
    }

    /// <summary>
    /// A strict test: points on any edge count as outside.
    /// </summary>
    public static bool ContainsPoint(Point p, RectangleF rc)
    {
        bool isinside = false;

        if ((p.X > rc.X && p.X < (rc.X + rc.Width)) && (p.Y > rc.Y && p.Y < (rc.Y + rc.Height)))
        {
            isinside = true;
        }
        return isinside;
    }

    /// <summary>
    /// Takes the first background copy once the parent exists, and prepares the shared pens.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        this.GrabParentBitmap();
        this.CreateEssentialObjects();
    }

    /// <summary>
    /// Creates the shared pens lazily; they take the colors of whichever knob creates them, and
    /// every other knob draws with those pens.
    /// </summary>
    private void CreateEssentialObjects()
    {
        if (penBG == null)
        {
            penBG = new Pen(HandleStrokeColor);
        }

        if (penHandleBar == null)
        {
            penHandleBar = new Pen(this.HandleBarColor, 3);
            penHandleBar.EndCap = LineCap.Round;
            penHandleBar.StartCap = LineCap.Round;
        }
    }

    /// <summary>
    /// Copies the part of the parent's background image (or the grandparent's, when the parent is
    /// transparent) that lies under this control, scaled from the client size of the control that
    /// holds the image to the image size and corrected for DPI.
    /// </summary>
    private void GrabParentBitmap()
    {
        // Without a parent nothing happens, and any previous copy is kept.
        Control parent = this.Parent;

        if (parent != null)
        {
            Point parentLocation = Point.Empty;
            Image targetImage = null;
            Size imageHolderSize = parent.ClientSize;

            if (parent.BackgroundImage != null)
            {
                targetImage = parent.BackgroundImage;
                // The control's own location is its offset inside the parent's image.
                parentLocation = this.Location;
            }
            else if ((parent.BackColor == Color.Transparent) && (parent.Parent != null) && (parent.Parent.BackgroundImage != null))
            {
                targetImage = parent.Parent.BackgroundImage;
                imageHolderSize = parent.Parent.ClientSize;
                Point cp = parent.Location;
                // Inside a transparent parent, the offset also adds the parent's location within
                // the grandparent.
                parentLocation = new Point(cp.X + this.Location.X, parent.Location.Y + this.Location.Y);
            }

            if (targetImage != null)
            {
                EnumNameFormatter.DisposeResource(bmBackBmp);
                RectangleF newbounds = (RectangleF)this.ClientRectangle; // cast intended
                bmBackBmp = new Bitmap((int)newbounds.Width, (int)newbounds.Height);
                using (Graphics g = Graphics.FromImage(bmBackBmp))
                {
                    float horzResolutionScale;
                    float vertResolutionScale;
                    // A copy of the image is made only to read its resolution.
                    using (Bitmap parentImage = new Bitmap(targetImage))
                    {
                        horzResolutionScale = parentImage.HorizontalResolution / bmBackBmp.HorizontalResolution;
                        vertResolutionScale = parentImage.VerticalResolution / bmBackBmp.VerticalResolution;
                    }

                    // Maps client coordinates to image pixels when the background image is
                    // stretched across the control that holds it.
                    float vertLocationScale = (1 / (float)imageHolderSize.Height) * targetImage.Height;
                    float horzLocationScale = (1 / (float)imageHolderSize.Width) * targetImage.Width;

                    RectangleF srcRc = new RectangleF(0, 0, newbounds.Width, newbounds.Height);

                    // Example: an 800 px wide image on a 400 px wide holder gives a scale of 2, so
                    // a control at x 50 reads from x 100 and its width is doubled. The resolution
                    // ratio scales only the size, not the position.
                    newbounds.X = parentLocation.X * horzLocationScale;
                    newbounds.Y = parentLocation.Y * vertLocationScale;
                    newbounds.Height *= vertResolutionScale * vertLocationScale;
                    newbounds.Width *= horzResolutionScale * horzLocationScale;

                    // srcRc here is the destination, the whole of bmBackBmp, and newbounds is the
                    // region read from the image.
                    g.DrawImage(targetImage, srcRc, newbounds, GraphicsUnit.Pixel);
                }
            }
            else
            {
                // With no image to copy, the background is a plain fill in this control's
                // BackColor.
                EnumNameFormatter.DisposeResource(bmBackBmp);
                RectangleF rc = (RectangleF)this.ClientRectangle; // cast intended

                bmBackBmp = new Bitmap((int)rc.Width, (int)rc.Height);
                using (Graphics g = Graphics.FromImage(bmBackBmp))
                {
                    using (SolidBrush sb = new SolidBrush(this.BackColor))
                    {
                        g.FillRectangle(sb, ClientRectangle);
                    }
                }
            }
        }
    }
}

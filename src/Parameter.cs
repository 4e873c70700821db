using System;
using System.Globalization;

/// <summary>
/// A named integer parameter of a patch with its range and the sysex (Curve) that carries its
/// value to the synth. Setting the value marks the parameter dirty, so the sending loop sends it.
/// </summary>
public abstract class Parameter
{
    private readonly string name;
    private readonly int minimum;
    private readonly int maximum;
    private readonly int id;
    private readonly string format;
    private SysExBytes curve;
    private int value;
    private bool dirty;

    protected Parameter(string name, int minimum, int maximum, int initialValue, SysExBytes curve, int id, string format)
    {
        this.name = name;
        this.minimum = minimum;
        this.maximum = maximum;
        this.id = id;
        this.format = format;
        Curve = curve;
        Value = initialValue;
    }

    /// <summary>
    /// Copies the parameter with its own copy of the curve, so the copy keeps the value it was made
    /// with.
    /// </summary>
    protected Parameter(Parameter parameter)
        : this(parameter.name, parameter.minimum, parameter.maximum, parameter.Value, parameter.Curve == null ? null : new SysExBytes(parameter.Curve.GetBytes()), parameter.id, parameter.format)
    {
        dirty = parameter.dirty;
    }

    public string Name
    {
        get { return name; }
    }

    public int Minimum
    {
        get { return minimum; }
    }

    public int Maximum
    {
        get { return maximum; }
    }

    public int Divisor
    {
        get { return 1; }
    }

    public virtual SysExBytes Curve
    {
        get { return curve; }
        set { curve = value; }
    }

    public virtual int Value
    {
        get { return value; }
        set
        {
            this.value = value;
            dirty = true;
            UpdateMessage();
        }
    }

    /// <summary>
    /// The value as its format shows it.
    /// </summary>
    public string Description()
    {
        return format == null ? Value.ToString(CultureInfo.InvariantCulture) : string.Format(CultureInfo.InvariantCulture, format, Value);
    }

    public bool IsDirty()
    {
        return dirty;
    }

    public void SetDirty(bool value)
    {
        dirty = value;
    }

    /// <summary>
    /// Writes the value into the curve.
    /// </summary>
    protected abstract void UpdateMessage();

    public abstract object Clone();
}

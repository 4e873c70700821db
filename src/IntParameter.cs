using System.Threading;

/// <summary>
/// An integer parameter addressed by part and group. Its value is written into byte 9 of the patch
/// data.
/// </summary>
internal class IntParameter : Parameter
{
  protected internal SysExBytes patchData;
  private int part;
  private int group;
  private SysExBytes sysEx;
  /// <summary>
  /// One lock guards both patchData and Value, so Value and Curve accesses are serialized against
  /// each other.
  /// </summary>
  private object parameterLock = new object();

  public IntParameter(string name, int part, int group, int minimum, int maximum, int initialValue, SysExBytes curve, int id, string format = null) : base(name, minimum, maximum, initialValue, curve, id, format)
  {
    this.part = part;
    this.group = group;
  }

  /// <summary>
  /// Copies part and group only. The cached sysEx starts null, so the clone builds its own message
  /// on first use.
  /// </summary>
  protected IntParameter(IntParameter intParameter)
    : base(intParameter)
  {
    this.part = intParameter.GetPart();
    this.group = intParameter.GetGroup();
  }

  public override SysExBytes Curve
  {
    get
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(this.parameterLock, ref lockTaken);
        return this.patchData;
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(this.parameterLock);
      }
    }
    set
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(this.parameterLock, ref lockTaken);
        this.patchData = value;
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(this.parameterLock);
      }
    }
  }

  /// <summary>
  /// The cast keeps the low 8 bits in the default unchecked context. For example, 300 becomes 44.
  /// </summary>
  protected override void UpdateMessage()
  {
    this.patchData.SetByte(9, (byte) this.Value);
  }

  public override int Value
  {
    get
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(this.parameterLock, ref lockTaken);
        return base.Value;
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(this.parameterLock);
      }
    }
    set
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(this.parameterLock, ref lockTaken);
        base.Value = value;
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(this.parameterLock);
      }
    }
  }

  /// <summary>
  /// Sets the value under the lock, then clears the dirty flag.
  /// </summary>
  public void SetValueWithoutSending(int value)
  {
    bool lockTaken = false;
    try
    {
      Monitor.Enter(this.parameterLock, ref lockTaken);
      base.Value = value;
      this.SetDirty(false);
    }
    finally
    {
      if (lockTaken)
        Monitor.Exit(this.parameterLock);
    }
  }

  /// <summary>
  /// Sets the value kept within the range, without marking the parameter for sending.
  /// </summary>
  public void SetClampedValue(int value)
  {
    this.SetValueWithoutSending(System.Math.Max(this.Minimum, System.Math.Min(this.Maximum, value)));
  }

  public int GetPart()
  {
    return this.part;
  }

  public void SetPart(int part)
  {
    this.part = part;
  }

  public int GetGroup()
  {
    return this.group;
  }

  public void SetGroup(int group)
  {
    this.group = group;
  }

  /// <summary>
  /// Builds the 7-byte message once, then reuses it. Later calls only rewrite bytes 4 and 5, so
  /// every holder of the returned object sees the update. For example, part 3 and group 5 give F0
  /// 10 02 0B 03 05 F7. Part and group must stay in 0–127 to be valid SysEx data bytes.
  /// </summary>
  public SysExBytes BuildSysEx()
  {
    if (this.sysEx == null)
    {
      byte[] data = new byte[7]
      {
        240,
        16,
        2,
        11,
        0,
        0,
        247
      };
      data[4] = (byte) this.GetPart();
      data[5] = (byte) this.GetGroup();
      this.sysEx = new SysExBytes(data);
    }
    else
    {
      this.sysEx.SetByte(4, (byte) this.GetPart());
      this.sysEx.SetByte(5, (byte) this.GetGroup());
    }
    return this.sysEx;
  }

  /// <summary>
  /// Reads byte 5 of the curve, not of the message built by BuildSysEx.
  /// </summary>
  internal int GetOffset()
  {
    return this.Curve.GetByte(5);
  }

  public override object Clone()
  {
    return new IntParameter(this);
  }
}

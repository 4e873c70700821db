using System.Threading;

/// <summary>
/// An integer parameter addressed by screen number and page. Its value is written into byte 9 of the patch
/// data.
/// </summary>
internal class IntParameter : Parameter
{
  protected internal SysExBytes patchData;
  private int screenNumber;
  private int screenPage;
  private SysExBytes sysEx;
  /// <summary>
  /// One lock guards both patchData and Value, so Value and Curve accesses are serialized against
  /// each other.
  /// </summary>
  private object parameterLock = new object();

  public IntParameter(string name, int screenNumber, int screenPage, int minimum, int maximum, int initialValue, SysExBytes curve, int id, string format = null) : base(name, minimum, maximum, initialValue, curve, id, format)
  {
    this.screenNumber = screenNumber;
    this.screenPage = screenPage;
  }

  /// <summary>
  /// Copies screen number and page only. The cached sysEx starts null, so the clone builds its own message
  /// on first use.
  /// </summary>
  protected IntParameter(IntParameter intParameter)
    : base(intParameter)
  {
    this.screenNumber = intParameter.GetScreenNumber();
    this.screenPage = intParameter.GetScreenPage();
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

  public int GetScreenNumber()
  {
    return this.screenNumber;
  }

  public void SetScreenNumber(int screenNumber)
  {
    this.screenNumber = screenNumber;
  }

  public int GetScreenPage()
  {
    return this.screenPage;
  }

  public void SetScreenPage(int screenPage)
  {
    this.screenPage = screenPage;
  }

  /// <summary>
  /// Builds the 7-byte message once, then reuses it. Later calls only rewrite bytes 4 and 5, so
  /// every holder of the returned object sees the update. For example, screen 3 and page 5 give F0
  /// 10 02 0B 03 05 F7. Screen number and page must stay in 0–127 to be valid SysEx data bytes.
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
      data[4] = (byte) this.GetScreenNumber();
      data[5] = (byte) this.GetScreenPage();
      this.sysEx = new SysExBytes(data);
    }
    else
    {
      this.sysEx.SetByte(4, (byte) this.GetScreenNumber());
      this.sysEx.SetByte(5, (byte) this.GetScreenPage());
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

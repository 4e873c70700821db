/*
 * A parameter with range 0 to 1 and initial value 1 that holds a curve message behind its own
 * lock. It is marked for sending both when built and when cloned. UpdateMessage does nothing, so
 * value changes never alter the curve.
 */
using System.Threading;

internal sealed class PatchSlot : Parameter
{
  private SysExBytes curve;
  private object curveLock = new object();

  public PatchSlot(SysExBytes curve) : base(StringResolver.ResolveString(-1191103392), 0, 1, 1, curve, 0, null)
  {
    SetDirty(true);
  }

  private PatchSlot(PatchSlot patchSlot)
    : base(patchSlot)
  {
    this.SetDirty(true);
  }

  public override SysExBytes Curve
  {
    get
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(this.curveLock, ref lockTaken);
        return this.curve;
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(this.curveLock);
      }
    }
    set
    {
      bool lockTaken = false;
      try
      {
        Monitor.Enter(this.curveLock, ref lockTaken);
        this.curve = value;
      }
      finally
      {
        if (lockTaken)
          Monitor.Exit(this.curveLock);
      }
    }
  }

  protected override void UpdateMessage()
  {
  }

  public override object Clone()
  {
    return new PatchSlot(this);
  }
}

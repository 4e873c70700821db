/*
 * Event arguments that wrap a byte array. GetData returns that same array, not a copy.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[ComVisible(true)]
public sealed class SysExEventArgs : EventArgs
{
  private byte[] data;

  public SysExEventArgs(byte[] data)
  {
    this.data = data;
  }

  public ICollection GetData()
  {
    return data;
  }
}

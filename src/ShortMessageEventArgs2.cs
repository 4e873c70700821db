/*
 * Event arguments that carry one integer, given at construction and returned unchanged by
 * GetValue.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(true)]
public sealed class ShortMessageEventArgs2 : EventArgs
{
  private int packetLength;

  public ShortMessageEventArgs2(int l)
  {
    packetLength = l;
  }

  public int GetValue()
  {
    return packetLength;
  }
}

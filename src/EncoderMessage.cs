/*
 * Converts between a MIDI key-signature message and one of 30 EncoderMode keys, 15 major and 15
 * minor. Parse reads the two data bytes of an incoming KeySignature message and sets the mode, and
 * SetMode sets it directly. Build turns the current mode back into a fresh two-byte message, which
 * GetEncodedMessage then returns. Parse and Build share only the mode field, so the stored message
 * changes only when Build runs.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(true)]
public sealed class EncoderMessage : MessageBuilderBase
{
  /// <summary>
  /// Holds the last result of Build. It stays null until Build is called, even after the
  /// constructor that parses a message.
  /// </summary>
  private MidiMessage message;
  /// <summary>
  /// C major is also what a message with count byte 0 and major flag 0 gives.
  /// </summary>
  private EncoderMode mode = EncoderMode.CMajor;

  public EncoderMessage()
  {
  }

  /// <summary>
  /// Parses at once, so invalid input throws from the constructor.
  /// </summary>
  public EncoderMessage(MidiMessage message)
  {
    Parse(message);
  }

  public void Parse(MidiMessage message)
  {
    if (message == null)
      throw new ArgumentNullException(StringResolver.ResolveString(-1191105466));
    // Only key-signature messages are accepted. Any other type throws ArgumentException before any
    // byte is read.
    if (message.GetMessageType() != MessageType.KeySignature)
      throw new ArgumentException(StringResolver.ResolveString(-1191105420), StringResolver.ResolveString(-1191105517));
    // Byte 0 is read as signed: negative counts flats and positive counts sharps. For example, 253
    // becomes -3, which is three flats.
    sbyte num = (sbyte) message.GetByte(0);
    // Byte 1 selects major only when it is 0. Any other value, not just 1, takes the minor table.
    if (message.GetByte(1) == 0)
    {
      // A count outside -7 to 7 matches no case and leaves the previous mode unchanged.
      switch (num)
      {
        case -7:
          mode = EncoderMode.CFlatMajor;
          break;
        case -6:
          mode = EncoderMode.GFlatMajor;
          break;
        case -5:
          mode = EncoderMode.DFlatMajor;
          break;
        case -4:
          mode = EncoderMode.AFlatMajor;
          break;
        case -3:
          mode = EncoderMode.EFlatMajor;
          break;
        case -2:
          mode = EncoderMode.BFlatMajor;
          break;
        case -1:
          mode = EncoderMode.FMajor;
          break;
        case 0:
          mode = EncoderMode.CMajor;
          break;
        case 1:
          mode = EncoderMode.GMajor;
          break;
        case 2:
          mode = EncoderMode.DMajor;
          break;
        case 3:
          mode = EncoderMode.AMajor;
          break;
        case 4:
          mode = EncoderMode.EMajor;
          break;
        case 5:
          mode = EncoderMode.BMajor;
          break;
        case 6:
          mode = EncoderMode.FSharpMajor;
          break;
        case 7:
          mode = EncoderMode.CSharpMajor;
          break;
      }
    }
    else
    {
      // Minor keys use the same counts as their relative majors, so -3 gives C minor here, just as
      // it gives E-flat major above.
      switch (num)
      {
        case -7:
          mode = EncoderMode.AFlatMinor;
          break;
        case -6:
          mode = EncoderMode.EFlatMinor;
          break;
        case -5:
          mode = EncoderMode.BFlatMinor;
          break;
        case -4:
          mode = EncoderMode.FMinor;
          break;
        case -3:
          mode = EncoderMode.CMinor;
          break;
        case -2:
          mode = EncoderMode.GMinor;
          break;
        case -1:
          mode = EncoderMode.DMinor;
          break;
        case 0:
          mode = EncoderMode.AMinor;
          break;
        case 1:
          mode = EncoderMode.EMinor;
          break;
        case 2:
          mode = EncoderMode.BMinor;
          break;
        case 3:
          mode = EncoderMode.FSharpMinor;
          break;
        case 4:
          mode = EncoderMode.CSharpMinor;
          break;
        case 5:
          mode = EncoderMode.GSharpMinor;
          break;
        case 6:
          mode = EncoderMode.DSharpMinor;
          break;
        case 7:
          mode = EncoderMode.ASharpMinor;
          break;
      }
    }
  }

  public EncoderMode GetMode()
  {
    return mode;
  }

  public void SetMode(EncoderMode mode)
  {
    this.mode = mode;
  }

  public MidiMessage GetEncodedMessage()
  {
    return message;
  }

  /// <summary>
  /// Each mode writes its count as an unsigned byte, so flats wrap: -1 becomes 255 and -7 becomes
  /// 249. Byte 1 is 0 for major and 1 for minor. For example, GMinor gives 254 and 1, which Parse
  /// reads back as -2 and minor, giving GMinor again.
  /// </summary>
  public void Build()
  {
    // A mode that matches no case leaves both bytes zero, which encodes C major.
    byte[] data = new byte[2];
    switch (GetMode())
    {
      case EncoderMode.CFlatMajor:
        data[0] = 249;
        data[1] = 0;
        break;
      case EncoderMode.GFlatMajor:
        data[0] = 250;
        data[1] = 0;
        break;
      case EncoderMode.DFlatMajor:
        data[0] = 251;
        data[1] = 0;
        break;
      case EncoderMode.AFlatMajor:
        data[0] = 252;
        data[1] = 0;
        break;
      case EncoderMode.EFlatMajor:
        data[0] = 253;
        data[1] = 0;
        break;
      case EncoderMode.BFlatMajor:
        data[0] = 254;
        data[1] = 0;
        break;
      case EncoderMode.FMajor:
        data[0] = 255;
        data[1] = 0;
        break;
      case EncoderMode.CMajor:
        data[0] = 0;
        data[1] = 0;
        break;
      case EncoderMode.GMajor:
        data[0] = 1;
        data[1] = 0;
        break;
      case EncoderMode.DMajor:
        data[0] = 2;
        data[1] = 0;
        break;
      case EncoderMode.AMajor:
        data[0] = 3;
        data[1] = 0;
        break;
      case EncoderMode.EMajor:
        data[0] = 4;
        data[1] = 0;
        break;
      case EncoderMode.BMajor:
        data[0] = 5;
        data[1] = 0;
        break;
      case EncoderMode.FSharpMajor:
        data[0] = 6;
        data[1] = 0;
        break;
      case EncoderMode.CSharpMajor:
        data[0] = 7;
        data[1] = 0;
        break;
      case EncoderMode.AFlatMinor:
        data[0] = 249;
        data[1] = 1;
        break;
      case EncoderMode.EFlatMinor:
        data[0] = 250;
        data[1] = 1;
        break;
      case EncoderMode.BFlatMinor:
        data[0] = 251;
        data[1] = 1;
        break;
      case EncoderMode.FMinor:
        data[0] = 252;
        data[1] = 1;
        break;
      case EncoderMode.CMinor:
        data[0] = 253;
        data[1] = 1;
        break;
      case EncoderMode.GMinor:
        data[0] = 254;
        data[1] = 1;
        break;
      case EncoderMode.DMinor:
        data[0] = 255;
        data[1] = 1;
        break;
      case EncoderMode.AMinor:
        data[0] = 0;
        data[1] = 1;
        break;
      case EncoderMode.EMinor:
        data[0] = 1;
        data[1] = 1;
        break;
      case EncoderMode.BMinor:
        data[0] = 2;
        data[1] = 1;
        break;
      case EncoderMode.FSharpMinor:
        data[0] = 3;
        data[1] = 1;
        break;
      case EncoderMode.CSharpMinor:
        data[0] = 4;
        data[1] = 1;
        break;
      case EncoderMode.GSharpMinor:
        data[0] = 5;
        data[1] = 1;
        break;
      case EncoderMode.DSharpMinor:
        data[0] = 6;
        data[1] = 1;
        break;
      case EncoderMode.ASharpMinor:
        data[0] = 7;
        data[1] = 1;
        break;
    }
    // Replaces any earlier message. Holders of the previous object keep the old one.
    message = new MidiMessage(MessageType.KeySignature, data);
  }
}

/*
 * An exception whose Message is the text that winmm's midiInGetErrorText writes for the given
 * code.
 */
using System.Runtime.InteropServices;
using System.Text;

[ComVisible(true)]
public sealed class MidiInException : ErrorCatalog
{
  private StringBuilder buffer = new StringBuilder(128);

  public MidiInException(int id) : base(id)
  {
    // Passes the buffer's 128-character capacity as the size limit.
    MidiInException.midiInGetErrorText(id, buffer, buffer.Capacity);
  }

  [DllImport("winmm.dll")]
  private static extern int midiInGetErrorText(int uError, StringBuilder lpText, int uSize);

  public override string Message
  {
    get
    {
      return buffer.ToString();
    }
  }
}

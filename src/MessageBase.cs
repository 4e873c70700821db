using System.Runtime.InteropServices;

/// <summary>
/// The kinds of MIDI message; MidiEventRouter routes each kind to its own handler list.
/// </summary>
public enum MessageData
{
	Channel = 0,
	SysEx,
	SystemCommon,
	SystemRealtime,
	Meta
} // MessageData

/// <summary>
/// Channel message status types, the high nibble of the status byte.
/// </summary>
public enum StatusType
{
	NoteOff = 0x80,
	NoteOn = 0x90,
	PolyPressure = 0xA0,
	ControlChange = 0xB0,
	ProgramChange = 0xC0,
	ChannelPressure = 0xD0,
	PitchWheel = 0xE0
} // StatusType

/// <summary>
/// Base of every MIDI message; MessageType tells its kind.
/// </summary>
[ComVisible(true)]
public abstract class MessageBase {
	public abstract MessageData MessageType {
		get;
	} // MessageType
} // MessageBase

/// <summary>
/// Base of the classes that build messages.
/// </summary>
[ComVisible(true)]
public abstract class MessageBuilderBase {
} // MessageBuilderBase

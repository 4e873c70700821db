using System.Runtime.InteropServices;

/// <summary>
/// Types of meta message.
/// </summary>
public enum MessageType
{
	KeySignature = 0x59
} // MessageType

/// <summary>
/// Keys a key-signature message encodes.
/// </summary>
public enum EncoderMode
{
	CFlatMajor, GFlatMajor, DFlatMajor, AFlatMajor, EFlatMajor, BFlatMajor, FMajor, CMajor,
	GMajor, DMajor, AMajor, EMajor, BMajor, FSharpMajor, CSharpMajor,
	AFlatMinor, EFlatMinor, BFlatMinor, FMinor, CMinor, GMinor, DMinor, AMinor,
	EMinor, BMinor, FSharpMinor, CSharpMinor, GSharpMinor, DSharpMinor, ASharpMinor
} // EncoderMode

/// <summary>
/// A meta message: its type and data bytes.
/// </summary>
[ComVisible(true)]
public sealed class MidiMessage : MessageBase {
	readonly MessageType type;
	readonly byte[] data;

	public MidiMessage( MessageType type, byte[] data ) {
		this.type = type;
		this.data = (byte[])data.Clone();
	} // MidiMessage

	public MessageType GetMessageType() {
		return this.type;
	} // GetMessageType

	public byte GetByte( int index ) {
		return this.data[index];
	} // GetByte

	public override MessageData MessageType {
		get {
			return MessageData.Meta;
		}
	} // MessageType
} // MidiMessage

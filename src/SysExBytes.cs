using System;
using System.Runtime.InteropServices;

/// <summary>
/// A system exclusive message: a mutable buffer of bytes from F0 to F7.
/// </summary>
[ComVisible(true)]
public sealed class SysExBytes : MessageBase {
	readonly byte[] data;

	public SysExBytes( byte[] data ) {
		this.data = data;
	} // SysExBytes

	public byte GetByte( int index ) {
		return this.data[index];
	} // GetByte

	public byte GetValue( int index ) {
		return GetByte( index );
	} // GetValue

	public void SetByte( int index, byte value ) {
		this.data[index] = value;
	} // SetByte

	/// <summary>
	/// Returns a copy, so later changes to this message do not show in it.
	/// </summary>
	public byte[] GetBytes() {
		return (byte[])this.data.Clone();
	} // GetBytes

	public int MessageLength {
		get {
			return this.data.Length;
		}
	} // MessageLength

	public override MessageData MessageType {
		get {
			return MessageData.SysEx;
		}
	} // MessageType

	public override string ToString() {
		return BitConverter.ToString( this.data ).Replace( '-', ' ' );
	} // ToString
} // SysExBytes

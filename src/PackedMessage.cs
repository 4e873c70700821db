/*
 * Base for messages packed into one int: status in bits 0-7, data1 in bits 8-15 and data2 from bit
 * 16 up. Each static setter checks its range and replaces only its own field. Example:
 * SetData1(0x90, 60) gives 0x3C90.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(true)]
public abstract class PackedMessage : MessageBase {
	protected int data;

	protected PackedMessage() {
	} // PackedMessage

	public byte[] ToBytes() {
		// BitConverter follows the machine's byte order; on little-endian systems the status byte
		// comes first.
		return BitConverter.GetBytes( this.data );
	} // ToBytes

	internal static int SetStatus( int word, int status ) {
		if ( status < 0 || status > 255 ) {
			throw new ArgumentOutOfRangeException( StringResolver.ResolveString( -1191107524 ), status, StringResolver.ResolveString( -1191107541 ) );
		}
		return ( word & ~0xFF ) | status;
	} // SetStatus

	internal static int SetData1( int word, int data1 ) {
		if ( data1 < 0 || data1 > 127 ) {
			throw new ArgumentOutOfRangeException( StringResolver.ResolveString( -1191107382 ), data1, StringResolver.ResolveString( -1191107338 ) );
		}
		return ( word & ~0xFF00 ) | ( data1 << 8 );
	} // SetData1

	internal static int SetData2( int word, int data2 ) {
		if ( data2 < 0 || data2 > 127 ) {
			throw new ArgumentOutOfRangeException( StringResolver.ResolveString( -1191107431 ), data2, StringResolver.ResolveString( -1191107451 ) );
		}
		// Masking with 0xFFFF keeps status and data1 and drops any old data2 before the new one is
		// placed.
		return ( word & ushort.MaxValue ) | ( data2 << 16 );
	} // SetData2

	internal static int GetStatus( int word ) {
		return word & 255;
	} // GetStatus

	internal static int GetData1( int word ) {
		return ( word & 0xFF00 ) >> 8;
	} // GetData1

	internal static int GetData2( int word ) {
		return ( word & ~0xFFFF ) >> 16;
	} // GetData2

	public int GetStatus() {
		return this.data;
	} // GetStatus

	public int Status {
		get {
			return GetStatus( this.data );
		}
	} // Status

} // PackedMessage

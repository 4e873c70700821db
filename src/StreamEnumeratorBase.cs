using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Enumerates every complete sysex message (F0 to F7) of a stream. Bytes outside a message are
/// skipped, and a message cut off by a new F0 or by the end of the stream is dropped.
/// </summary>
class StreamEnumeratorBase : IEnumerator<byte[]>, IEnumerable<byte[]> {
	readonly Stream stream;
	byte[] current;

	public StreamEnumeratorBase( Stream stream ) {
		this.stream = stream;
	} // StreamEnumeratorBase

	public byte[] Current {
		get {
			return this.current;
		}
	} // Current

	object IEnumerator.Current {
		get {
			return this.current;
		}
	} // Current

	public virtual bool MoveNext() {
		List<byte> message = null;
		int value;
		while ( ( value = this.stream.ReadByte() ) >= 0 ) {
			if ( value == 0xF0 ) {
				message = new List<byte>();
			}
			if ( message == null ) {
				continue;
			}
			message.Add( (byte)value );
			if ( value == 0xF7 ) {
				this.current = message.ToArray();
				return true;
			}
		}
		this.current = null;
		return false;
	} // MoveNext

	public void Reset() {
		this.stream.Seek( 0, SeekOrigin.Begin );
	} // Reset

	public void Dispose() {
	} // Dispose

	public IEnumerator<byte[]> GetEnumerator() {
		return this;
	} // GetEnumerator

	IEnumerator IEnumerable.GetEnumerator() {
		return this;
	} // GetEnumerator
} // StreamEnumeratorBase

/// <summary>
/// The bytes every patch dump starts with.
/// </summary>
static class PatchData {
	public static readonly byte[] HeaderSignature = { 0xF0, 0x10, 0x02, 0x03 };
} // PatchData

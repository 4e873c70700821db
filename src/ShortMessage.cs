using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

/// <summary>
/// A channel message whose status byte holds the StatusType in the high nibble and the channel in
/// the low nibble. Equality and hashing go by the packed word.
/// </summary>
[ImmutableObject(true)]
[ComVisible(true)]
public sealed class ShortMessage : PackedMessage {
	/// <summary>
	/// Initializes a new instance of the <see cref="ShortMessage"/> class.
	/// </summary>
	/// <param name="status">The status.</param>
	/// <param name="channel">The channel.</param>
	/// <param name="data1">The data1.</param>
	public ShortMessage( StatusType status, int channel, int data1 ) {
		this.data = 0;
		// Each setter masks only its own bits, so the fields set before it are kept.
		this.data = SetStatusType( this.data, status );
		this.data = SetChannel( this.data, channel );
		// Data2 is left at zero here.
		this.data = SetData1( this.data, data1 );
	} // ShortMessage

	/// <summary>
	/// Initializes a new instance of the <see cref="ShortMessage"/> class.
	/// </summary>
	/// <param name="status">The status.</param>
	/// <param name="channel">The channel.</param>
	/// <param name="data1">The data1.</param>
	/// <param name="data2">The data2.</param>
	public ShortMessage( StatusType status, int channel, int data1, int data2 ) {
		this.data = 0;
		this.data = SetStatusType( this.data, status );
		this.data = SetChannel( this.data, channel );
		this.data = SetData1( this.data, data1 );
		this.data = SetData2( this.data, data2 );
	} // ShortMessage

	/// <summary>
	/// Initializes a new instance of the <see cref="ShortMessage"/> class.
	/// </summary>
	/// <param name="value"></param>
	internal ShortMessage( int value ) {
		// The packed word is taken as is, with no range checks. MessageFactory.Commit builds its
		// cached instances this way.
		this.data = value;
	} // ShortMessage

	/// <summary>
	/// Serves as a hash function for a particular type.
	/// </summary>
	/// <returns>A hash code for the current <see cref="T:System.Object"></see>.</returns>
	public override int GetHashCode() {
		// Equal messages have equal words, so the word itself is a consistent hash.
		return this.data;
	} // GetHashCode

	/// <summary>
	/// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
	/// </summary>
	/// <param name="o">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
	/// <returns>
	/// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
	/// </returns>
	public override bool Equals( object o ) {
		if ( !( o is ShortMessage ) ) {
			return false;
		}

		ShortMessage sysMsg = (ShortMessage)o;
		return this.data == sysMsg.data;
	} // Equals

	internal static int GetDataLength( StatusType status ) {
		int count;
		// ChannelPressure and ProgramChange carry one data byte; every other type counts as two.
		if ( status == StatusType.ChannelPressure || status == StatusType.ProgramChange ) {
			count = 1;
		}
		else {
			count = 2;
		}
		return count;
	} // GetDataLength

	internal static StatusType GetStatusType( int word ) {
		// This keeps the high nibble of the status byte, so 0x93 gives 0x90.
		return (StatusType)( word & 255 & ~0x0F );
	} // GetStatusType

	internal static int GetChannel( int word ) {
		// This keeps the low nibble of the status byte, so 0x93 gives channel 3.
		return word & 255 & ~0xF0;
	} // GetChannel

	internal static int SetChannel( int word, int channel ) {
		if ( channel < 0 || channel > 15 ) {
			throw new ArgumentOutOfRangeException( StringResolver.ResolveString( -1191109804 ), channel, StringResolver.ResolveString( -1191113039 ) );
		}
		// Only the low nibble is replaced, so the status type is kept.
		return ( word & ~0x0F ) | channel;
	} // SetChannel

	internal static int SetStatusType( int word, StatusType status ) {
		return ( word & ~0xF0 ) | (int)status;
	} // SetStatusType

	public StatusType GetStatusType() {
		return GetStatusType( this.data );
	} // GetStatusType

	public int Channel() {
		return GetChannel( this.data );
	} // Channel

	public void SetChannel( int value ) {
		this.data = SetChannel( this.data, value );
	} // SetChannel

	public int Data1() {
		return GetData1( this.data );
	} // Data1

	public int Data2() {
		return GetData2( this.data );
	} // Data2

	public override MessageData MessageType {
		get {
			return MessageData.Channel;
		}
	} // MessageType

} // ShortMessage

using System;
using System.Runtime.InteropServices;

/// <summary>
/// The system realtime statuses.
/// </summary>
public enum SystemStatus
{
	Clock = 0xF8,
	Tick = 0xF9,
	Start = 0xFA,
	Continue = 0xFB,
	Stop = 0xFC,
	ActiveSense = 0xFE,
	Reset = 0xFF
} // SystemStatus

/// <summary>
/// A system realtime message: one status byte.
/// </summary>
[ComVisible(true)]
public sealed class SystemMessage : PackedMessage {
	public SystemMessage( SystemStatus status ) {
		this.data = SetStatus( 0, (int)status );
	} // SystemMessage

	public SystemStatus GetSystemStatus() {
		return (SystemStatus)this.Status;
	} // GetSystemStatus

	public override MessageData MessageType {
		get {
			return MessageData.SystemRealtime;
		}
	} // MessageType
} // SystemMessage

/// <summary>
/// A system common message (status F1 to F7) with up to two data bytes.
/// </summary>
[ComVisible(true)]
public sealed class ProgramMessage : PackedMessage {
	public ProgramMessage( int status, int data1, int data2 ) {
		this.data = SetStatus( 0, status );
		this.data = SetData1( this.data, data1 );
		this.data = SetData2( this.data, data2 );
	} // ProgramMessage

	public override MessageData MessageType {
		get {
			return MessageData.SystemCommon;
		}
	} // MessageType
} // ProgramMessage

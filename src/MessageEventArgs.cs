using System;
using System.Runtime.InteropServices;

/// <summary>
/// Event data that carries a sysex message.
/// </summary>
[ComVisible(true)]
public sealed class ControlEventArgs : EventArgs {
	readonly SysExBytes message;

	public ControlEventArgs( SysExBytes message ) {
		this.message = message;
	} // ControlEventArgs

	public SysExBytes Message {
		get {
			return this.message;
		}
	} // Message
} // ControlEventArgs

/// <summary>
/// Event data that carries a meta message.
/// </summary>
[ComVisible(true)]
public sealed class RealtimeEventArgs : EventArgs {
	readonly MidiMessage message;

	public RealtimeEventArgs( MidiMessage message ) {
		this.message = message;
	} // RealtimeEventArgs

	public MidiMessage GetMessage() {
		return this.message;
	} // GetMessage
} // RealtimeEventArgs

/// <summary>
/// Event data that carries a system common message.
/// </summary>
[ComVisible(true)]
public sealed class ProgramEventArgs : EventArgs {
	readonly ProgramMessage message;

	public ProgramEventArgs( ProgramMessage message ) {
		this.message = message;
	} // ProgramEventArgs

	public ProgramMessage GetMessage() {
		return this.message;
	} // GetMessage
} // ProgramEventArgs

/// <summary>
/// Event data for a system realtime message; one shared instance per status.
/// </summary>
[ComVisible(true)]
public sealed class SystemEventArgs : EventArgs {
	public static readonly SystemEventArgs ActiveSense = new SystemEventArgs( SystemStatus.ActiveSense );
	public static readonly SystemEventArgs Clock = new SystemEventArgs( SystemStatus.Clock );
	public static readonly SystemEventArgs Continue = new SystemEventArgs( SystemStatus.Continue );
	public static readonly SystemEventArgs Reset = new SystemEventArgs( SystemStatus.Reset );
	public static readonly SystemEventArgs Start = new SystemEventArgs( SystemStatus.Start );
	public static readonly SystemEventArgs Stop = new SystemEventArgs( SystemStatus.Stop );
	public static readonly SystemEventArgs Tick = new SystemEventArgs( SystemStatus.Tick );

	readonly SystemStatus status;

	SystemEventArgs( SystemStatus status ) {
		this.status = status;
	} // SystemEventArgs

	public SystemStatus GetStatus() {
		return this.status;
	} // GetStatus
} // SystemEventArgs

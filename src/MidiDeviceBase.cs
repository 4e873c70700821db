/*
 * Base for MIDI devices built on a native handle. It adds static wrappers over the winmm
 * midiConnect and midiDisconnect calls, which turn any nonzero result code into an ErrorCatalog
 * exception.
 */
using System.Runtime.InteropServices;

[ComVisible(true)]
public abstract class MidiDeviceBase : NativeHandleBase {
	/// <summary>
	/// Marshaled size of MidiHeader, computed once in the static constructor.
	/// </summary>
	protected static readonly int NativeStructSize;

	static MidiDeviceBase() {
		NativeStructSize = Marshal.SizeOf( typeof( MidiHeader ) );
	} // MidiDeviceBase

	public MidiDeviceBase( int deviceId ) : base( deviceId ) {
	} // MidiDeviceBase

	[DllImport("winmm.dll", EntryPoint="midiConnect")]
	static extern int Connect( int midiOutHandle, int midiInHandle, int reserved );

	[DllImport("winmm.dll", EntryPoint="midiDisconnect")]
	static extern int Disconnect( int midiOutHandle, int midiInHandle, int reserved );

	public static void Connect( int midiOutHandle, int midiInHandle ) {
		// The reserved argument is passed as 0.
		int result = Connect( midiOutHandle, midiInHandle, 0 );
		if ( result != 0 ) {
			throw new ErrorCatalog( result );
		}
	} // Connect

	public static void Disconnect( int midiOutHandle, int midiInHandle ) {
		int result = Disconnect( midiOutHandle, midiInHandle, 0 );
		if ( result != 0 ) {
			throw new ErrorCatalog( result );
		}
	} // Disconnect
} // MidiDeviceBase

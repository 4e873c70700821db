using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

/// <summary>
/// A MIDI output port: sends channel, system common and sysex messages.
/// </summary>
[ComVisible(true)]
public sealed class ControllerTarget : MidiDeviceBase {
	const int HeaderDone = 1;

	readonly object syncRoot = new object();

	/// <summary>
	/// Opens the output port with the given name; an unknown name fails with ErrorCatalog.
	/// </summary>
	public ControllerTarget( string deviceName ) : base( MappingCatalog.FindDevice( deviceName ) ) {
		Check( midiOutOpen( out this.handle, this.DeviceId, IntPtr.Zero, IntPtr.Zero, 0 ) );
	} // ControllerTarget

	public void Send( ShortMessage message ) {
		SendShort( message.GetStatus() );
	} // Send

	public void Send( ProgramMessage message ) {
		SendShort( message.GetStatus() );
	} // Send

	/// <summary>
	/// Sends the whole buffer and returns once the port is done with it.
	/// </summary>
	public void Send( SysExBytes message ) {
		byte[] bytes = message.GetBytes();
		IntPtr data = Marshal.AllocHGlobal( bytes.Length );
		IntPtr header = Marshal.AllocHGlobal( NativeStructSize );
		try {
			Marshal.Copy( bytes, 0, data, bytes.Length );
			MidiHeader h = new MidiHeader { Data = data, BufferLength = bytes.Length, BytesRecorded = bytes.Length, ReservedArray = new IntPtr[8] };
			Marshal.StructureToPtr( h, header, false );
			lock ( this.syncRoot ) {
				Check( midiOutPrepareHeader( this.handle, header, NativeStructSize ) );
				try {
					Check( midiOutLongMsg( this.handle, header, NativeStructSize ) );
					while ( ( ( (MidiHeader)Marshal.PtrToStructure( header, typeof( MidiHeader ) ) ).Flags & HeaderDone ) == 0 ) {
						Thread.Sleep( 1 );
					}
				}
				finally {
					midiOutUnprepareHeader( this.handle, header, NativeStructSize );
				}
			}
		}
		finally {
			Marshal.FreeHGlobal( header );
			Marshal.FreeHGlobal( data );
		}
	} // Send

	public override void Close() {
		lock ( this.syncRoot ) {
			if ( this.handle != IntPtr.Zero ) {
				midiOutClose( this.handle );
				this.handle = IntPtr.Zero;
			}
		}
	} // Close

	void SendShort( int word ) {
		lock ( this.syncRoot ) {
			Check( midiOutShortMsg( this.handle, word ) );
		}
	} // SendShort

	static void Check( int result ) {
		if ( result != 0 ) {
			throw new ErrorCatalog( result );
		}
	} // Check

	[DllImport("winmm.dll")]
	static extern int midiOutOpen( out IntPtr handle, int deviceId, IntPtr callback, IntPtr instance, int flags );

	[DllImport("winmm.dll")]
	static extern int midiOutClose( IntPtr handle );

	[DllImport("winmm.dll")]
	static extern int midiOutShortMsg( IntPtr handle, int message );

	[DllImport("winmm.dll")]
	static extern int midiOutLongMsg( IntPtr handle, IntPtr header, int size );

	[DllImport("winmm.dll")]
	static extern int midiOutPrepareHeader( IntPtr handle, IntPtr header, int size );

	[DllImport("winmm.dll")]
	static extern int midiOutUnprepareHeader( IntPtr handle, IntPtr header, int size );
} // ControllerTarget

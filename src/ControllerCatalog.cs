using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// A MIDI input port, and the list of the machine's input ports. Each message received while the
/// port is started goes to its router; sysex arrives in buffers the port adds.
/// </summary>
[ComVisible(true)]
public sealed class ControllerCatalog : MidiDeviceBase {
	const int CallbackFunction = 0x30000;
	const int MimData = 0x3C3;
	const int MimLongData = 0x3C4;
	const int BufferCount = 4;
	const int BufferSize = 4096;

	delegate void MidiInProc( IntPtr handle, int message, IntPtr instance, IntPtr param1, IntPtr param2 );

	readonly MidiEventRouter router = new MidiEventRouter();
	readonly MidiInProc callback;
	readonly List<IntPtr> headers = new List<IntPtr>();
	volatile bool closing;

	/// <summary>
	/// Opens the input port with the given name; an unknown name fails with MidiInException.
	/// </summary>
	public ControllerCatalog( string deviceName ) : base( FindDevice( deviceName ) ) {
		this.callback = OnMessage;
		Check( midiInOpen( out this.handle, this.DeviceId, this.callback, IntPtr.Zero, CallbackFunction ) );
		for ( int i = 0; i < BufferCount; i++ ) {
			MidiHeader h = new MidiHeader { Data = Marshal.AllocHGlobal( BufferSize ), BufferLength = BufferSize, ReservedArray = new IntPtr[8] };
			IntPtr header = Marshal.AllocHGlobal( NativeStructSize );
			Marshal.StructureToPtr( h, header, false );
			Check( midiInPrepareHeader( this.handle, header, NativeStructSize ) );
			Check( midiInAddBuffer( this.handle, header, NativeStructSize ) );
			this.headers.Add( header );
		}
	} // ControllerCatalog

	public MidiEventRouter GetRouter() {
		return this.router;
	} // GetRouter

	public void Start() {
		Check( midiInStart( this.handle ) );
	} // Start

	public void Stop() {
		Check( midiInStop( this.handle ) );
	} // Stop

	public override void Close() {
		if ( this.handle == IntPtr.Zero ) {
			return;
		}
		this.closing = true;
		midiInReset( this.handle );
		foreach ( IntPtr header in this.headers ) {
			midiInUnprepareHeader( this.handle, header, NativeStructSize );
			Marshal.FreeHGlobal( ( (MidiHeader)Marshal.PtrToStructure( header, typeof( MidiHeader ) ) ).Data );
			Marshal.FreeHGlobal( header );
		}
		this.headers.Clear();
		midiInClose( this.handle );
		this.handle = IntPtr.Zero;
	} // Close

	/// <summary>
	/// Runs on the port's own thread: an exception from a handler is logged there, since nothing
	/// on that thread can catch it.
	/// </summary>
	void OnMessage( IntPtr handle, int message, IntPtr instance, IntPtr param1, IntPtr param2 ) {
		try {
			Dispatch( handle, message, param1 );
		}
		catch ( Exception e ) {
			Dordarix.MidiController.Service.Logger.WriteLine( this, System.Diagnostics.TraceLevel.Error, DiagnosticReport.DescribeException( e ) );
		}
	} // OnMessage

	void Dispatch( IntPtr handle, int message, IntPtr param1 ) {
		if ( message == MimData ) {
			int word = param1.ToInt32();
			int status = PackedMessage.GetStatus( word );
			if ( status < 0xF0 ) {
				this.router.Route( new ShortMessage( word ) );
			}
			else if ( status >= 0xF8 ) {
				this.router.Route( new SystemMessage( (SystemStatus)status ) );
			}
			else {
				this.router.Route( new ProgramMessage( status, PackedMessage.GetData1( word ), PackedMessage.GetData2( word ) ) );
			}
		}
		else if ( message == MimLongData ) {
			MidiHeader h = (MidiHeader)Marshal.PtrToStructure( param1, typeof( MidiHeader ) );
			if ( this.closing ) {
				return;
			}
			byte[] bytes = new byte[h.BytesRecorded];
			Marshal.Copy( h.Data, bytes, 0, bytes.Length );
			// The buffer goes back to the port before the message is handled, so a handler that
			// throws does not cost the port a buffer.
			midiInAddBuffer( handle, param1, NativeStructSize );
			if ( bytes.Length > 0 ) {
				this.router.Route( new SysExBytes( bytes ) );
			}
		}
	} // Dispatch

	static void Check( int result ) {
		if ( result != 0 ) {
			throw new MidiInException( result );
		}
	} // Check

	/// <summary>
	/// The id of the input port with this name, or -1 when there is none.
	/// </summary>
	internal static int FindDevice( string deviceName ) {
		for ( int i = 0; i < GetCount(); i++ ) {
			if ( GetController( i ).Name == deviceName ) {
				return i;
			}
		}
		return -1;
	} // FindDevice

	public static int GetCount() {
		return midiInGetNumDevs();
	} // GetCount

	public static int Count() {
		return GetCount();
	} // Count

	public static ControllerMessage GetController( int index ) {
		MidiInCaps caps = new MidiInCaps();
		Check( midiInGetDevCaps( (IntPtr)index, ref caps, Marshal.SizeOf( caps ) ) );
		return new ControllerMessage { Code = caps.Mid, Id = caps.Pid, Name = caps.Name, Number = caps.DriverVersion, Mode = caps.Support };
	} // GetController

	public static ControllerMessage GetAt( int index ) {
		return GetController( index );
	} // GetAt

	public static ControllerMessage GetMessage( int index ) {
		return GetController( index );
	} // GetMessage

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	struct MidiInCaps {
		public ushort Mid;
		public ushort Pid;
		public int DriverVersion;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string Name;
		public int Support;
	} // MidiInCaps

	[DllImport("winmm.dll")]
	static extern int midiInGetNumDevs();

	[DllImport("winmm.dll", CharSet = CharSet.Ansi)]
	static extern int midiInGetDevCaps( IntPtr deviceId, ref MidiInCaps caps, int size );

	[DllImport("winmm.dll")]
	static extern int midiInOpen( out IntPtr handle, int deviceId, MidiInProc callback, IntPtr instance, int flags );

	[DllImport("winmm.dll")]
	static extern int midiInClose( IntPtr handle );

	[DllImport("winmm.dll")]
	static extern int midiInStart( IntPtr handle );

	[DllImport("winmm.dll")]
	static extern int midiInStop( IntPtr handle );

	[DllImport("winmm.dll")]
	static extern int midiInReset( IntPtr handle );

	[DllImport("winmm.dll")]
	static extern int midiInPrepareHeader( IntPtr handle, IntPtr header, int size );

	[DllImport("winmm.dll")]
	static extern int midiInUnprepareHeader( IntPtr handle, IntPtr header, int size );

	[DllImport("winmm.dll")]
	static extern int midiInAddBuffer( IntPtr handle, IntPtr header, int size );
} // ControllerCatalog

/// <summary>
/// What a MIDI port tells of itself.
/// </summary>
[ComVisible(true)]
public class ControllerMessage {
	public int Code { get; set; }
	public int Id { get; set; }
	public string Name { get; set; }
	public int Channel { get; set; }
	public int Number { get; set; }
	public int Mode { get; set; }
} // ControllerMessage

/// <summary>
/// What a MIDI output port tells of itself.
/// </summary>
[ComVisible(true)]
public sealed class MappingEntry : ControllerMessage {
} // MappingEntry

/// <summary>
/// The list of the machine's MIDI output ports.
/// </summary>
[ComVisible(true)]
public static class MappingCatalog {
	/// <summary>
	/// The id of the output port with this name, or -1 when there is none.
	/// </summary>
	internal static int FindDevice( string deviceName ) {
		for ( int i = 0; i < GetCount(); i++ ) {
			if ( GetMapping( i ).Name == deviceName ) {
				return i;
			}
		}
		return -1;
	} // FindDevice

	public static int GetCount() {
		return midiOutGetNumDevs();
	} // GetCount

	public static int Count() {
		return GetCount();
	} // Count

	public static MappingEntry GetMapping( int index ) {
		MidiOutCaps caps = new MidiOutCaps();
		int result = midiOutGetDevCaps( (IntPtr)index, ref caps, Marshal.SizeOf( caps ) );
		if ( result != 0 ) {
			throw new ErrorCatalog( result );
		}
		return new MappingEntry { Code = caps.Mid, Id = caps.Pid, Name = caps.Name, Channel = caps.ChannelMask, Number = caps.DriverVersion, Mode = caps.Support };
	} // GetMapping

	public static MappingEntry GetAt( int index ) {
		return GetMapping( index );
	} // GetAt

	public static MappingEntry GetEntry( int index ) {
		return GetMapping( index );
	} // GetEntry

	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	struct MidiOutCaps {
		public ushort Mid;
		public ushort Pid;
		public int DriverVersion;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string Name;
		public ushort Technology;
		public ushort Voices;
		public ushort Notes;
		public ushort ChannelMask;
		public int Support;
	} // MidiOutCaps

	[DllImport("winmm.dll")]
	static extern int midiOutGetNumDevs();

	[DllImport("winmm.dll", CharSet = CharSet.Ansi)]
	static extern int midiOutGetDevCaps( IntPtr deviceId, ref MidiOutCaps caps, int size );
} // MappingCatalog

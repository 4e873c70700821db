using System;
using System.Runtime.InteropServices;

/// <summary>
/// Base of the classes that own a handle of a native device.
/// </summary>
[ComVisible(true)]
public abstract class NativeHandleBase : IDisposable {
	readonly int deviceId;
	protected IntPtr handle;

	protected NativeHandleBase( int deviceId ) {
		this.deviceId = deviceId;
	} // NativeHandleBase

	public int DeviceId {
		get {
			return this.deviceId;
		}
	} // DeviceId

	/// <summary>
	/// Closes the device; closing a closed device does nothing.
	/// </summary>
	public abstract void Close();

	public void Dispose() {
		Close();
	} // Dispose
} // NativeHandleBase

/// <summary>
/// The native MIDIHDR: a buffer for one long (sysex) message.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct MidiHeader {
	public IntPtr Data;
	public int BufferLength;
	public int BytesRecorded;
	public IntPtr User;
	public int Flags;
	public IntPtr Next;
	public IntPtr Reserved;
	public int Offset;
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
	public IntPtr[] ReservedArray;
} // MidiHeader

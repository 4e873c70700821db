/*
 * Event data carrying one ShortMessage, stored as given and returned by GetMessage.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(true)]
public sealed class ShortMessageEventArgs : EventArgs {
	ShortMessage message;

	public ShortMessageEventArgs( ShortMessage message ) {
		this.message = message;
	} // ShortMessageEventArgs

	public ShortMessage GetMessage() {
		return this.message;
	} // GetMessage

} // ShortMessageEventArgs

/*
 * Event data that carries a collection, such as the release messages from ChannelState.Snapshot,
 * stored as given with no copy made.
 */
using System;
using System.Runtime.InteropServices;

[ComVisible(true)]
public sealed class CollectionEventArgs : EventArgs {
	System.Collections.ICollection items;

	public CollectionEventArgs( System.Collections.ICollection items ) {
		this.items = items;
	} // CollectionEventArgs

	public System.Collections.ICollection GetItems() {
		return this.items;
	} // GetItems

} // CollectionEventArgs

/*
 * Event data carrying a single MessageSource, set once at construction.
 */
using System;

internal sealed class SequenceChangeArgs : EventArgs {
	readonly MessageSource source;

	SequenceChangeArgs() {
	} // SequenceChangeArgs

	internal SequenceChangeArgs( MessageSource source ) {
		this.source = source;
	} // SequenceChangeArgs

	public MessageSource GetSource() {
		return this.source;
	} // GetSource

} // SequenceChangeArgs

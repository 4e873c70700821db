using System;

sealed partial class StatusArgs : EventArgs {
	/// <summary>
	/// The node is set once at construction and handed to handlers unchanged.
	/// </summary>
	readonly StatusArgs.NodeInfo node;

	StatusArgs() {
	} // StatusArgs

	internal StatusArgs( StatusArgs.NodeInfo node ) {
		this.node = node;
	} // StatusArgs

	public StatusArgs.NodeInfo GetNode() {
		return this.node;
	} // GetNode

	/// <summary>
	/// Which activity light a status change drives.
	/// </summary>
	internal enum NodeInfo {
		ControllerActivity,
		SynthActivity,
		OutputActivity
	} // NodeInfo
} // StatusArgs

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// Event data with a name-to-number map and the page list. Both are stored as given, with no copy
/// made.
/// </summary>
sealed class PresetSnapshotArgs : EventArgs {
	Dictionary<string, int> names;

	ReadOnlyCollection<IModulationSource> pages;

	PresetSnapshotArgs() {
	} // PresetSnapshotArgs

	internal PresetSnapshotArgs( Dictionary<string, int> names, ReadOnlyCollection<IModulationSource> pages ) {
		this.names = names;
		this.pages = pages;
	} // PresetSnapshotArgs

	public Dictionary<string, int> GetNames() {
		return this.names;
	} // GetNames

	internal ReadOnlyCollection<IModulationSource> GetPages() {
		return this.pages;
	} // GetPages
} // PresetSnapshotArgs

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// Event data with a name-to-value map and the modulation rows. Both are stored as given, with no copy
/// made.
/// </summary>
sealed class PresetSnapshotArgs : EventArgs {
	Dictionary<string, int> values;

	ReadOnlyCollection<IModulationSource> rows;

	PresetSnapshotArgs() {
	} // PresetSnapshotArgs

	internal PresetSnapshotArgs( Dictionary<string, int> values, ReadOnlyCollection<IModulationSource> rows ) {
		this.values = values;
		this.rows = rows;
	} // PresetSnapshotArgs

	public Dictionary<string, int> GetValues() {
		return this.values;
	} // GetValues

	internal ReadOnlyCollection<IModulationSource> GetRows() {
		return this.rows;
	} // GetRows
} // PresetSnapshotArgs

using System;

/// <summary>
/// Event data for a change in one row of the modulation matrix. The mode starts as None, and handlers may
/// overwrite it through SetMode.
/// </summary>
sealed class PatchChangeArgs : EventArgs {
	int row;

	IModulationSource modulation;

	UpdateKind mode = UpdateKind.None;

	PatchChangeArgs() {
	} // PatchChangeArgs

	internal PatchChangeArgs( IModulationSource modulation, int row, UpdateKind mode ) {
		this.row = row;
		this.modulation = modulation;
		this.mode = mode;
	} // PatchChangeArgs

	public UpdateKind GetMode() {
		return this.mode;
	} // GetMode

	public void SetMode( UpdateKind value ) {
		this.mode = value;
	} // SetMode

	internal int GetRow() {
		return this.row;
	} // GetRow

	internal IModulationSource GetModulation() {
		return this.modulation;
	} // GetModulation

	internal UpdateKind GetCurrentMode() {
		return this.mode;
	} // GetCurrentMode
} // PatchChangeArgs

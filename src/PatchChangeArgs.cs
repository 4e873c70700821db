using System;

/// <summary>
/// Event data for a change at one index of a track. The mode starts as None, and handlers may
/// overwrite it through SetMode.
/// </summary>
sealed class PatchChangeArgs : EventArgs {
	int index;

	IModulationSource track;

	UpdateKind mode = UpdateKind.None;

	PatchChangeArgs() {
	} // PatchChangeArgs

	internal PatchChangeArgs( IModulationSource track, int index, UpdateKind mode ) {
		this.index = index;
		this.track = track;
		this.mode = mode;
	} // PatchChangeArgs

	public UpdateKind GetMode() {
		return this.mode;
	} // GetMode

	public void SetMode( UpdateKind value ) {
		this.mode = value;
	} // SetMode

	internal int GetIndex() {
		return this.index;
	} // GetIndex

	internal IModulationSource GetTrack() {
		return this.track;
	} // GetTrack

	internal UpdateKind GetCurrentMode() {
		return this.mode;
	} // GetCurrentMode
} // PatchChangeArgs

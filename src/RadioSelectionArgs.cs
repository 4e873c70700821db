/*
 * Event data naming a page of EnumPages and a number, with the page stored as its enum name.
 */
using System;

sealed class RadioSelectionArgs : EventArgs {
	string pageName;

	int number;

	RadioSelectionArgs() {
	} // RadioSelectionArgs

	internal RadioSelectionArgs( ModulationEnums.EnumPages page, int number ) {
		// Enum.GetName returns null for a value that is not a defined member.
		this.pageName = Enum.GetName( typeof( ModulationEnums.EnumPages ), page );
		this.number = number;
	} // RadioSelectionArgs

	internal string GetPageName() {
		return this.pageName;
	} // GetPageName

	internal int GetNumber() {
		return this.number;
	} // GetNumber
} // RadioSelectionArgs

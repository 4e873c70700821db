using System.IO;

/// <summary>
/// Enumerator that skips stream items until one starts with PatchData.HeaderSignature.
/// </summary>
sealed class HeaderMatchingReader : StreamEnumeratorBase {
	/// <summary>
	/// Initializes a new instance of the <see cref="HeaderMatchingReader"/> class.
	/// </summary>
	/// <param name="stream">The stream.</param>
	public HeaderMatchingReader( Stream stream ) : base( stream ) {
	} // HeaderMatchingReader

	/// <summary>
	/// Moves to next.
	/// </summary>
	public override bool MoveNext() {
		bool found = false;
		// Items that do not match are skipped, and false comes back once the base runs out without
		// a match.
		while ( !found && base.MoveNext() )
			found = HasHeaderSignature( this.Current );
		return found;
	} // MoveNext

	public static bool HasHeaderSignature( byte[] data ) {
		// A shorter item cannot match, and this check keeps the loop below within bounds.
		if ( data.Length < PatchData.HeaderSignature.Length ) {
			return false;
		}
		for ( int index = 0; index < PatchData.HeaderSignature.Length; ++index ) {
			if ( data[index] != PatchData.HeaderSignature[index] ) {
				return false;
			}
		}
		return true;
	} // HasHeaderSignature

} // HeaderMatchingReader

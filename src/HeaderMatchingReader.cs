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
		bool flag = false;
		// Items that do not match are skipped, and false comes back once the base runs out without
		// a match.
		while ( !flag && base.MoveNext() )
			flag = HasHeaderSignature( this.Current );
		return flag;
	} // MoveNext

	public static bool HasHeaderSignature( byte[] trackData ) {
		// A shorter item cannot match, and this check keeps the loop below within bounds.
		if ( trackData.Length < PatchData.HeaderSignature.Length ) {
			return false;
		}
		for ( int index = 0; index < PatchData.HeaderSignature.Length; ++index ) {
			if ( (int)trackData[index] != (int)PatchData.HeaderSignature[index] ) {
				return false;
			}
		}
		return true;
	} // HasHeaderSignature

} // HeaderMatchingReader

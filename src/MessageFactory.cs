using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Mutable builder for packed words. Commit hands out one shared ShortMessage per distinct word
/// through a process-wide cache.
/// </summary>
[ComVisible(true)]
public sealed class MessageFactory : MessageBuilderBase {
	int word;
	ShortMessage message;

	/// <summary>
	/// The cache is shared by every factory and synchronized across threads. Entries stay until
	/// ClearCache is called.
	/// </summary>
	static Hashtable cache = Hashtable.Synchronized( new Hashtable() );

	public MessageFactory() {
		// The defaults are control change 120 with value 0 on channel 0.
		this.SetStatusType( StatusType.ControlChange );
		this.SetChannel( 0 );
		this.SetData1( 120 );
		this.SetData2( 0 );
	} // MessageFactory

	/// <summary>
	/// Initializes a new instance of the <see cref="MessageFactory"/> class.
	/// </summary>
	/// <param name="msg">The MSG.</param>
	public MessageFactory( ShortMessage msg ) {
		this.SetMessage( msg );
	} // MessageFactory

	public void SetMessage( ShortMessage msg ) {
		// Because GetStatus returns the whole word, this copies status, channel and both data
		// bytes. GetMessage is unchanged until Commit runs.
		this.word = msg.GetStatus();
	} // SetMessage

	/// <summary>
	/// Resets the message cache.
	/// </summary>
	public static void ClearCache() {
		cache.Clear();
	} // ClearCache

	/// <summary>
	/// Gets the number of messages in the message cache.
	/// </summary>
	public static int CacheCount() {
		return cache.Count;
	} // CacheCount

	/// <summary>
	/// Gets the message.
	/// </summary>
	public ShortMessage GetMessage() {
		// This is null until Commit has run. It keeps the last committed message even after later
		// setter calls.
		return this.message;
	} // GetMessage

	internal int GetWord() {
		return this.word;
	} // GetWord

	internal void SetWord( int word ) {
		this.word = word;
	} // SetWord

	/// <summary>
	/// Gets/Sets the status.
	/// </summary>
	public StatusType GetStatusType() {
		return ShortMessage.GetStatusType( this.word );
	} // GetStatusType

	public void SetStatusType( StatusType status ) {
		this.word = ShortMessage.SetStatusType( this.word, status );
	} // SetStatusType

	/// <summary>
	/// Gets/Sets the Midi channel.
	/// </summary>
	public int GetChannel() {
		return ShortMessage.GetChannel( this.word );
	} // GetChannel

	public void SetChannel( int channel ) {
		this.word = ShortMessage.SetChannel( this.word, channel );
	} // SetChannel

	public int GetData1() {
		return PackedMessage.GetData1( this.word );
	} // GetData1

	public void SetData1( int data1 ) {
		this.word = PackedMessage.SetData1( this.word, data1 );
	} // SetData1

	public int GetData2() {
		return PackedMessage.GetData2( this.word );
	} // GetData2

	public void SetData2( int data2 ) {
		this.word = PackedMessage.SetData2( this.word, data2 );
	} // SetData2

	public void Commit() {
		// An identical word reuses the cached instance, so equal settings yield the very same
		// object. The lookup and the add are one step, so two factories never add the same word.
		lock ( cache.SyncRoot ) {
			this.message = (ShortMessage)cache[this.word];
			if ( this.message == null ) {
				this.message = new ShortMessage( this.word );
				cache.Add( this.word, this.message );
			}
		}
	} // Commit

} // MessageFactory

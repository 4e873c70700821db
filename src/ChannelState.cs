using System;
using System.Collections;
using System.Runtime.InteropServices;

/// <summary>
/// Tracks sounding notes and held pedals per channel, so Snapshot can send the matching note-offs
/// and pedal releases.
/// </summary>
[ComVisible(true)]
public sealed class ChannelState {
	ShortMessage[,] notes;

	bool[] sustain;

	bool[] hold2;

	bool[] sostenuto;

	EventHandler<CollectionEventArgs> changed;

	MessageFactory factory = new MessageFactory();

	public ChannelState() {
		int maxDevices = 16;
		int maxValue = 128;

		// The arrays are indexed [channel, note]. Sizes 16 and 128 cover every channel and data1
		// value that ShortMessage accepts.
		this.notes = new ShortMessage[maxDevices, maxValue];
		this.sustain = new bool[maxDevices];
		this.hold2 = new bool[maxDevices];
		this.sostenuto = new bool[maxDevices];
	} // ChannelState

	public void AddChangedHandler( EventHandler<CollectionEventArgs> handler ) {
		// Lock-free add: the CompareExchange retries until no other thread has changed the
		// delegate in between.
		EventHandler<CollectionEventArgs> eventHandler = this.changed;
		EventHandler<CollectionEventArgs> comparand;
		do {
			comparand = eventHandler;
			EventHandler<CollectionEventArgs> value = (EventHandler<CollectionEventArgs>)Delegate.Combine( comparand, handler );
			eventHandler = System.Threading.Interlocked.CompareExchange( ref this.changed, value, comparand );
		} while ( eventHandler != comparand );
	} // AddChangedHandler

	public void RemoveChangedHandler( EventHandler<CollectionEventArgs> handler ) {
		EventHandler<CollectionEventArgs> eventHandler = this.changed;
		EventHandler<CollectionEventArgs> comparand;
		do {
			comparand = eventHandler;
			EventHandler<CollectionEventArgs> value = (EventHandler<CollectionEventArgs>)Delegate.Remove( comparand, handler );
			eventHandler = System.Threading.Interlocked.CompareExchange( ref this.changed, value, comparand );
		} while ( eventHandler != comparand );
	} // RemoveChangedHandler

	public void ApplyMessage( ShortMessage eventData ) {
		switch ( eventData.GetStatusType() ) {
			case StatusType.NoteOn:
				// A note-on with velocity 0 counts as a note-off, as the MIDI standard defines.
				if ( eventData.Data2() > 0 ) {
					this.notes[eventData.Channel(), eventData.Data1()] = eventData;
				}
				else {
					this.notes[eventData.Channel(), eventData.Data1()] = null;
				}
				break;
			case StatusType.NoteOff:
				this.notes[eventData.Channel(), eventData.Data1()] = null;
				break;
			case StatusType.ControlChange:
				switch ( eventData.Data1() ) {
					case 64:
						// Values 64 to 127 count as held, and values 0 to 63 as released.
						this.sustain[eventData.Channel()] = eventData.Data2() > 63 ? true : false;
						break;
					case 69:
						this.hold2[eventData.Channel()] = eventData.Data2() > 63 ? true : false;
						break;
					case 66:
						this.sostenuto[eventData.Channel()] = eventData.Data2() > 63 ? true : false;
						break;
					// Controller 65 is accepted but not tracked.
					case 65:
						break;
				}
				break;
		}
	} // ApplyMessage

	/// <summary>
	/// Builds a release message for everything held and clears that state. Then it raises Changed
	/// once with the list, which is empty when nothing was held.
	/// </summary>
	public void Snapshot() {
		ArrayList messages = new ArrayList();
		for ( int devIndex = 0; devIndex <= 15; devIndex++ ) {
			for ( int pitch = 0; pitch <= 127; pitch++ ) {
				// note Off
				if ( this.notes[devIndex, pitch] != null ) {
					this.factory.SetChannel( devIndex );
					// Nothing here sets data2, so it stays 0 from the factory constructor.
					// Note-offs and pedal messages therefore carry value 0.
					this.factory.SetStatusType( StatusType.NoteOff );
					this.factory.SetData1( this.notes[devIndex, pitch].Data1() );
					// Commit hands back a cached shared instance, so the same message object can
					// appear in more than one snapshot.
					this.factory.Commit();
					messages.Add( this.factory.GetMessage() );
					// Each entry is cleared as it is released, so a second Snapshot sends nothing
					// for it.
					this.notes[devIndex, pitch] = null;
				}
			}
			if ( this.sustain[devIndex] ) {
				// MIDI CCコントローラ#64 off
				this.factory.SetChannel( devIndex );
				this.factory.SetStatusType( StatusType.ControlChange );
				this.factory.SetData1( 64 );
				this.factory.Commit();
				messages.Add( this.factory.GetMessage() );
				this.sustain[devIndex] = false;
			}
			if ( this.hold2[devIndex] ) {
				// MIDI CCコントローラ#69 off
				this.factory.SetChannel( devIndex );
				this.factory.SetStatusType( StatusType.ControlChange );
				this.factory.SetData1( 69 );
				this.factory.Commit();
				messages.Add( this.factory.GetMessage() );
				this.hold2[devIndex] = false;
			}
			if ( this.sostenuto[devIndex] ) {
				// MIDI CCコントローラ#66 off
				this.factory.SetChannel( devIndex );
				this.factory.SetStatusType( StatusType.ControlChange );
				this.factory.SetData1( 66 );
				this.factory.Commit();
				messages.Add( this.factory.GetMessage() );
				this.sostenuto[devIndex] = false;
			}
		}

		this.OnChanged( new CollectionEventArgs( messages ) );
	} // Snapshot

	/// <summary>
	/// Clears all state without producing any release messages.
	/// </summary>
	public void Reset() {
		for ( int devIndex = 0; devIndex <= 15; devIndex++ ) {
			for ( int pitch = 0; pitch <= 127; pitch++ ) {
				this.notes[devIndex, pitch] = null;
			}
			this.sustain[devIndex] = false;
			this.hold2[devIndex] = false;
			this.sostenuto[devIndex] = false;
		}
	} // Reset

	protected void OnChanged( CollectionEventArgs e ) {
		// The delegate is copied first, so a concurrent remove cannot null it between the check
		// and the call.
		EventHandler<CollectionEventArgs> handler = this.changed;
		if ( handler != null ) {
			handler( this, e );
		}
	} // OnChanged

} // ChannelState

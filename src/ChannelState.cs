/*
 * Tracks which notes are sounding on each of the 16 MIDI channels and whether the sustain, hold-2
 * and sostenuto pedals are down. ApplyMessage updates that state from incoming short messages.
 * Snapshot builds the matching note-off and pedal-off messages, clears the state and passes the
 * list to the registered Changed handlers. Reset clears the same state without raising anything.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

[ComVisible(true)]
public sealed class ChannelState {
	/// <summary>
	/// Indexed [channel 0-15, note 0-127]; holds the last note-on for a sounding note, or null when
	/// that note is off.
	/// </summary>
	ShortMessage[,] notes;

	bool[] sustain;

	bool[] hold2;

	bool[] sostenuto;

	/// <summary>
	/// Handler chain for the change notification, updated only through the compare-exchange loops
	/// below.
	/// </summary>
	EventHandler<CollectionEventArgs> changed;

	/// <summary>
	/// Reused by Snapshot, which never sets data2, so every message it builds keeps the 0 set in
	/// the factory's constructor.
	/// </summary>
	MessageFactory factory = new MessageFactory();

	public ChannelState() {
		int channelCount = 16;
		int noteCount = 128;

		this.notes = new ShortMessage[channelCount, noteCount];
		this.sustain = new bool[channelCount];
		this.hold2 = new bool[channelCount];
		this.sostenuto = new bool[channelCount];
	} // ChannelState

	public void AddChangedHandler( EventHandler<CollectionEventArgs> handler ) {
		EventHandler<CollectionEventArgs> eventHandler = this.changed;
		EventHandler<CollectionEventArgs> comparand;
		// Retries when another thread replaced the chain between the read and the exchange, so a
		// concurrent add or remove is not lost.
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

	public void ApplyMessage( ShortMessage message ) {
		switch ( message.GetStatusType() ) {
			case StatusType.NoteOn:
				// A note-on with velocity 0 counts as a note-off, as MIDI allows; velocities 1 to
				// 127 record the note.
				if ( message.Data2() > 0 ) {
					this.notes[message.Channel(), message.Data1()] = message;
				}
				else {
					this.notes[message.Channel(), message.Data1()] = null;
				}
				break;
			case StatusType.NoteOff:
				this.notes[message.Channel(), message.Data1()] = null;
				break;
			case StatusType.ControlChange:
				switch ( message.Data1() ) {
					// Pedal controllers read as down for values 64 to 127 and up for 0 to 63, so
					// 64 sets the flag and 63 clears it.
					case 64:
						this.sustain[message.Channel()] = message.Data2() > 63;
						break;
					case 69:
						this.hold2[message.Channel()] = message.Data2() > 63;
						break;
					case 66:
						this.sostenuto[message.Channel()] = message.Data2() > 63;
						break;
					case 65:
						break;
				}
				break;
		}
	} // ApplyMessage

	/// <summary>
	/// For each channel, emits note-offs in ascending pitch, then pedal-offs in the order 64, 69,
	/// 66, clearing each entry as it goes. Example: channel 2 with notes 60 and 64 held and sustain
	/// down yields NoteOff 60, NoteOff 64, then CC 64 with value 0, all on channel 2. Handlers are
	/// raised even when nothing was held, with an empty list.
	/// </summary>
	public void Snapshot() {
		ArrayList messages = new ArrayList();
		for ( int channel = 0; channel <= 15; channel++ ) {
			for ( int pitch = 0; pitch <= 127; pitch++ ) {
				// note Off
				if ( this.notes[channel, pitch] != null ) {
					this.factory.SetChannel( channel );
					this.factory.SetStatusType( StatusType.NoteOff );
					this.factory.SetData1( this.notes[channel, pitch].Data1() );
					this.factory.Commit();
					// Commit returns a cached instance for an identical word, so equal messages in
					// the list may be the same object.
					messages.Add( this.factory.GetMessage() );
					this.notes[channel, pitch] = null;
				}
			}
			if ( this.sustain[channel] ) {
				// MIDI CCコントローラ#64 off
				this.factory.SetChannel( channel );
				this.factory.SetStatusType( StatusType.ControlChange );
				this.factory.SetData1( 64 );
				this.factory.Commit();
				messages.Add( this.factory.GetMessage() );
				this.sustain[channel] = false;
			}
			if ( this.hold2[channel] ) {
				// MIDI CCコントローラ#69 off
				this.factory.SetChannel( channel );
				this.factory.SetStatusType( StatusType.ControlChange );
				this.factory.SetData1( 69 );
				this.factory.Commit();
				messages.Add( this.factory.GetMessage() );
				this.hold2[channel] = false;
			}
			if ( this.sostenuto[channel] ) {
				// MIDI CCコントローラ#66 off
				this.factory.SetChannel( channel );
				this.factory.SetStatusType( StatusType.ControlChange );
				this.factory.SetData1( 66 );
				this.factory.Commit();
				messages.Add( this.factory.GetMessage() );
				this.sostenuto[channel] = false;
			}
		}

		this.OnChanged( new CollectionEventArgs( messages ) );
	} // Snapshot

	public void Reset() {
		for ( int channel = 0; channel <= 15; channel++ ) {
			for ( int pitch = 0; pitch <= 127; pitch++ ) {
				this.notes[channel, pitch] = null;
			}
			this.sustain[channel] = false;
			this.hold2[channel] = false;
			this.sostenuto[channel] = false;
		}
	} // Reset

	protected void OnChanged( CollectionEventArgs e ) {
		// Reads the field once, so a concurrent removal can't leave it null between the check and
		// the call.
		EventHandler<CollectionEventArgs> handler = this.changed;
		if ( handler != null ) {
			handler( this, e );
		}
	} // OnChanged

} // ChannelState

using System;
using System.Collections.Generic;
using System.Diagnostics;
using Dordarix.MidiController.Service;
using Kind = ModulationEnums.ControlKind;

/// <summary>
/// Tracks the current screen number and page, and decides from a fixed rule table which control kinds
/// are allowed there.
/// </summary>
internal sealed class PageStateTracker {
	object sync = new object();

	/// <summary>
	/// Both start at -1, which no rule uses, so nothing is allowed until a page is set.
	/// </summary>
	int screenNumber = -1;

	int screenPage = -1;

	/// <summary>
	/// Whether the last SetCurrent moved to another page.
	/// </summary>
	bool changed;

	/// <summary>
	/// Keyed by (screen number, page). Tuple compares by value, so a freshly built tuple finds an existing
	/// entry.
	/// </summary>
	IDictionary<Tuple<int, int>, HashSet<Kind>> rules = new Dictionary<Tuple<int, int>, HashSet<Kind>>();

	public PageStateTracker() {
		this.BuildRules();
	} // PageStateTracker

	/// <summary>
	/// Runs once from the constructor, and the table is only read afterwards. Adding the same
	/// (screen number, page) twice throws ArgumentException.
	/// </summary>
	void BuildRules() {
		this.rules.Add( new Tuple<int, int>( 32, 0 ), new HashSet<Kind> { Kind.Control24, Kind.Control25, Kind.Control27, Kind.Control29 } );
		this.rules.Add( new Tuple<int, int>( 33, 0 ), new HashSet<Kind> { Kind.Control24, Kind.Control25, Kind.Control27, Kind.Control29 } );
		this.rules.Add( new Tuple<int, int>( 35, 0 ), new HashSet<Kind> { Kind.Control24, Kind.Control25, Kind.Control27, Kind.Control28 } );
		this.rules.Add( new Tuple<int, int>( 35, 1 ), new HashSet<Kind> { Kind.Control24 } );

		// Each loop shares one set instance across its pages, so changing the set changes every
		// page in that loop.
		HashSet<Kind> kinds = new HashSet<Kind> { Kind.Control24, Kind.Control25, Kind.Control26, Kind.Control27, Kind.Control28, Kind.Control29 };
		// Upper bounds are exclusive, so this covers pages 56 to 58.
		for ( int page = 56; page < 59; page++ ) {
			this.rules.Add( new Tuple<int, int>( page, 0 ), kinds );
		}

		this.rules.Add( new Tuple<int, int>( 34, 0 ), new HashSet<Kind> { Kind.Control24, Kind.Control25, Kind.Control26, Kind.Control28, Kind.Control29 } );

		kinds = new HashSet<Kind> { Kind.Control24, Kind.Control25, Kind.Control26, Kind.Control27, Kind.Control28, Kind.Control29 };
		// Covers pages 40 to 44.
		for ( int page = 40; page < 45; page++ ) {
			this.rules.Add( new Tuple<int, int>( page, 0 ), kinds );
		}

		kinds = new HashSet<Kind> { Kind.Control25, Kind.Control28 };
		for ( int page = 40; page < 45; page++ ) {
			this.rules.Add( new Tuple<int, int>( page, 1 ), kinds );
		}

		kinds = new HashSet<Kind> { Kind.Control24, Kind.Control25, Kind.Control26, Kind.Control27, Kind.Control29 };
		for ( int page = 48; page < 53; page++ ) {
			this.rules.Add( new Tuple<int, int>( page, 0 ), kinds );
		}

		kinds = new HashSet<Kind> { Kind.Control26 };
		for ( int page = 48; page < 53; page++ ) {
			this.rules.Add( new Tuple<int, int>( page, 1 ), kinds );
		}

		kinds = new HashSet<Kind> { Kind.Control25 };
		// Covers pages 64 to 67.
		for ( int page = 64; page < 68; page++ ) {
			this.rules.Add( new Tuple<int, int>( page, 0 ), kinds );
		}

		kinds = new HashSet<Kind> { Kind.Control25, Kind.Control28 };
		for ( int page = 64; page < 68; page++ ) {
			this.rules.Add( new Tuple<int, int>( page, 1 ), kinds );
		}
	} // BuildRules

	internal void SetCurrent( int screenNumber, int screenPage ) {
		lock ( this.sync ) {
			this.changed = this.screenNumber != screenNumber || this.screenPage != screenPage;
			this.screenNumber = screenNumber;
			this.screenPage = screenPage;
		}
	} // SetCurrent

	internal bool HasPageChanged() {
		lock ( this.sync ) {
			return this.changed;
		}
	} // HasPageChanged

	/// <summary>
	/// Both values are read under one lock, so the pair always comes from the same update.
	/// </summary>
	internal void GetCurrent( out int screenNumber, out int screenPage ) {
		lock ( this.sync ) {
			screenNumber = this.screenNumber;
			screenPage = this.screenPage;
		}
	} // GetCurrent

	/// <summary>
	/// This read takes no lock; a single int read is atomic.
	/// </summary>
	int GetScreenNumber() {
		return this.screenNumber;
	} // GetScreenNumber

	internal void SetScreenNumber( int screenNumber ) {
		lock ( this.sync ) {
			this.screenNumber = screenNumber;
		}
	} // SetScreenNumber

	int GetScreenPage() {
		return this.screenPage;
	} // GetScreenPage

	internal void SetScreenPage( int screenPage ) {
		lock ( this.sync ) {
			this.screenPage = screenPage;
		}
	} // SetScreenPage

	internal bool IsRange40To67() {
		int current = this.GetScreenNumber();
		// The range is inclusive and wider than the rule table. Screen 45 passes here, yet no rule
		// exists for it.
		bool result = current >= 40 && current <= 67;
		Logger.WriteLine( this, TraceLevel.Verbose, StringResolver.ResolveString( -1191101487 ) + result.ToString() );
		return result;
	} // IsRange40To67

	internal bool IsRange48To52() {
		int current = this.GetScreenNumber();
		bool result = current >= 48 && current <= 52;
		Logger.WriteLine( this, TraceLevel.Verbose, StringResolver.ResolveString( -1191101489 ) + result.ToString() );
		return result;
	} // IsRange48To52

	internal bool IsAllowed( Kind kind ) {
		int currentScreenNumber, currentScreenPage;
		this.GetCurrent( out currentScreenNumber, out currentScreenPage );
		bool result = false;
		HashSet<Kind> kinds;
		// A (screen number, page) pair with no rule, including the initial (-1, -1), allows nothing.
		if ( this.rules.TryGetValue( new Tuple<int, int>( currentScreenNumber, currentScreenPage ), out kinds ) && kinds.Contains( kind ) ) {
			result = true;
		}
		Logger.WriteLine( this, TraceLevel.Verbose, StringResolver.ResolveString( -1191101471 ) + result.ToString() );
		return result;
	} // IsAllowed

	/// <summary>
	/// The current page is ignored and only the arguments are checked. Only screens 48 to 52 with
	/// page 1 and kind value 26 pass.
	/// </summary>
	internal bool IsAllowedMessage( int screenNumber, int screenPage, int kind ) {
		bool inRange = screenNumber >= 48 && screenNumber <= 52;
		bool matches = screenPage == 1 && kind == 26;
		bool result = inRange && matches;
		Logger.WriteLine( this, TraceLevel.Verbose, StringResolver.ResolveString( -1191101542 ) + result.ToString() );
		return result;
	} // IsAllowedMessage

} // PageStateTracker

/*
 * Writes a text export of the patch named in ExportSettings to the file path it holds. TryExport
 * opens the file and writes the header, body, trailer and footer in that order, all through the
 * writer field. That field exists only during the call, so every section method must run inside
 * TryExport. Any exception is logged and turns into a false result, and the file may then be left
 * partly written.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Dordarix.MidiController.Service;

internal sealed class PageExporter  {

    ExportSettings settings;

    /// <summary>
    /// Assigned only inside TryExport's using block and disposed when that block ends.
    /// </summary>
    StreamWriter writer;

    PageExporter() {
    } // PageExporter

    internal PageExporter( ExportSettings config ) {
        this.settings = config;
    } // PageExporter

    internal bool TryExport() {
        bool success = true;

        try {
            using ( this.writer = new StreamWriter( this.settings.GetFilePath() ) ) {
                this.WriteHeader();
                this.WriteBody();
                this.WriteTrailer();
                this.WriteFooter();
                this.writer.Close();
            }
        }
        catch ( Exception e ) {
            Logger.WriteLine( this, TraceLevel.Error, e.Message );
            success = false;
        }
        return success;
    } // TryExport

    void WriteHeader() {
        this.writer.WriteLine( StringResolver.ResolveString( -1191101010 ) );
        this.writer.WriteLine( StringResolver.ResolveString( -1191101882 ) );
        this.writer.WriteLine( StringResolver.ResolveString( -1191101929 ) );
    } // WriteHeader

    void WriteFooter() {
        this.writer.WriteLine( StringResolver.ResolveString( -1191101753 ) );
    } // WriteFooter

    void WriteBody() {
        this.WriteSection1();
        this.WriteSection2();
        this.WriteSection3();
        this.WriteSection4();
        this.WriteSection5();
        this.WriteSection6();
        this.WriteSection7();
    } // WriteBody

    void WriteSection1() {
        // Section 1 is titled with page value 32 of EnumPages and lists seven named parameters.
        this.WritePageTitle( 32 );

        string[] names = new string[] { StringResolver.ResolveString( -1191101745 ), StringResolver.ResolveString( -1191101697 ), StringResolver.ResolveString( -1191101807 ), StringResolver.ResolveString( -1191101793 ), StringResolver.ResolveString( -1191101770 ), StringResolver.ResolveString( -1191101615 ), StringResolver.ResolveString( -1191101622 ) };
        this.WritePages( names );

        this.WriteSectionEnd();
    } // WriteSection1

    void WritePageTitle( int page ) {
        // The display name comes from the localized resources; the invariant culture keeps the
        // formatted line the same under any current culture.
        string title = EnumNameFormatter.GetDisplayName( typeof( ModulationEnums.EnumPages ), page, LocalizedResources.GetResourceManager() );
        this.writer.Write( string.Format( CultureInfo.InvariantCulture, StringResolver.ResolveString( -1191101572 ), title ) );
    } // WritePageTitle

    void WritePages( string[] pages ) {
        // The separator goes after each entry except one whose name equals the last; an empty
        // array makes Last throw, which TryExport logs.
        string lastName = pages.Last();

        foreach ( string name in pages ) {
            // The cast throws if the entry is not an IntParameter. TryExport catches and logs this.
            IntParameter page = (IntParameter)this.settings.GetPageSet().GetAllParameters()[name];
            this.writer.Write( string.Format( CultureInfo.InvariantCulture, StringResolver.ResolveString( -1191101693 ), page.Name, page.Description(), page.Value, name != lastName ? StringResolver.ResolveString( -1191101640 ) : string.Empty ) );
        }
    } // WritePages

    void WriteSectionEnd() {
        this.writer.WriteLine( StringResolver.ResolveString( -1191101664 ) );
    } // WriteSectionEnd

    void WriteSection2() {
    } // WriteSection2

    #region

    void WriteSection3() {
    } // WriteSection3

    void WriteSection4() {
    } // WriteSection4

    void WriteSection5() {
    } // WriteSection5

    void WriteSection6() {
    } // WriteSection6

    void WriteSection7() {
    } // WriteSection7

    void WriteTrailer() {
    } // WriteTrailer
    #endregion
} // PageExporter

/// <summary>
/// Holds the settings for one export: name, description, the output file path and the
/// ModMatrixEditor whose parameters PageExporter reads by name.
/// </summary>
internal sealed class ExportSettings  {
    string name;

    string description;

    /// <summary>
    /// PageExporter opens a StreamWriter on this path; a null or invalid path throws there, and
    /// TryExport catches it and returns false.
    /// </summary>
    string filePath;

    /// <summary>
    /// The patch whose pages PageExporter writes.
    /// </summary>
    ModMatrixEditor pageSet;

    public ExportSettings() {
    } // ExportSettings

    internal string GetName() {
        return this.name;
    } // GetName

    internal void SetName( string value ) {
        this.name = value;
    } // SetName

    internal string GetDescription() {
        return this.description;
    } // GetDescription

    internal void SetDescription( string value ) {
        this.description = value;
    } // SetDescription

    internal string GetFilePath() {
        return this.filePath;
    } // GetFilePath

    internal void SetFilePath( string value ) {
        this.filePath = value;
    } // SetFilePath

    internal ModMatrixEditor GetPageSet() {
        return this.pageSet;
    } // GetPageSet

    internal void SetPageSet( ModMatrixEditor value ) {
        this.pageSet = value;
    } // SetPageSet

} // ExportSettings

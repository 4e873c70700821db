/*
 * Turns a requested name into a file name usable in a directory. It strips invalid file-name
 * characters and '*', then appends a counter until no existing file has that name.
 */
using System.Text.RegularExpressions;
using System.IO;
using System;
using System.Globalization;

public static class FileNameHelper
{
    public static string DefaultName = StringResolver.ResolveString(-1191113974);
    public static string DefaultExtension = StringResolver.ResolveString(-1191113932);
    public static string FileFilter = StringResolver.ResolveString(-1191113951);

    // Replaces invalid path characters in filename, and prevents collisions in the save directory.
    public static string GenerateUniqueFileName(string filename, string fileExtension, string saveDirectory)
    {
        string pattern = Regex.Escape(new string(Path.GetInvalidFileNameChars()) + "*");
        string regexSearch = string.Format(@"[{0}]", pattern);
        string saveFilename = Regex.Replace(filename, regexSearch, string.Empty);
        string tempFilename = saveFilename;

        int i = 1;
        // Example: "report" with ".txt" becomes "report1.txt" when "report.txt" exists, then
        // "report2.txt", and so on; the extension itself is not cleaned.
        while (File.Exists(Path.Combine(saveDirectory, saveFilename + fileExtension)))
        {
            saveFilename = tempFilename + i.ToString(CultureInfo.InvariantCulture);
            i++;
        }

        return saveFilename + fileExtension;
    }
}

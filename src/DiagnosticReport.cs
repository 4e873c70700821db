/*
 * Assembles a plain-text diagnostic report from an exception and an optional input value. The
 * report is a header followed by four sections, each opened by a dashed rule and a resolved
 * heading: the exception, the environment, the per-user configuration file and the device
 * catalogs. Most helpers build their own string and catch their own failures, so a failing helper
 * still leaves the text gathered so far. Headings and format strings are looked up through
 * StringResolver by numeric key.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using System.Configuration;

public static class DiagnosticReport
{
    /// <summary>
    /// PadLeft on an empty string gives forty '-' characters, used as the rule between sections.
    /// </summary>
    private static string fillLine = string.Empty.PadLeft(40, '-');

    /// <summary>
    /// Builds a text report about an exception and the environment it occurred in.
    /// </summary>
    public static string BuildReport(Exception ex, string inputValue)
    {
        var report = new StringBuilder();
        // The header comes first so the exception message and any input value lead the report.
        report.AppendLine(FormatHeader(ex, inputValue));

        report.AppendLine(fillLine);
        // Each section starts with a heading resolved by key, followed by that section's body.
        report.AppendLine(StringResolver.ResolveString(-1191112752));
        report.AppendLine(DescribeException(ex));

        report.AppendLine(fillLine);
        report.AppendLine(StringResolver.ResolveString(-1191112767));
        report.AppendLine(BasicEnvironmentInfo());

        report.AppendLine(fillLine);
        report.AppendLine(StringResolver.ResolveString(-1191112718));
        report.AppendLine(AppConfigurationInfo());

        report.AppendLine(fillLine);
        report.AppendLine(StringResolver.ResolveString(-1191112736));
        report.AppendLine(GetDeviceInfo());

        return report.ToString();
    }

    /// <summary>
    /// Returns the full text of the per-user configuration file, or a resolved placeholder when the
    /// file does not exist. Any exception, such as one from opening the configuration or reading
    /// the file, is swallowed and yields whatever had been appended, which may be an empty string.
    /// </summary>
    private static string AppConfigurationInfo()
    {
        var sb = new StringBuilder();
        try
        {
            // PerUserRoamingAndLocal selects the user-level configuration file rather than the
            // application's own file next to the executable.
            System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);

            string filePath = config.FilePath;
            if (File.Exists(filePath))
            {
                sb.Append(File.ReadAllText(filePath));
            }
            else
            {
                sb.Append(StringResolver.ResolveString(-1191112724));
            }
        }
        catch
        {
        }

        return sb.ToString();
    }

    /// <summary>
    /// Returns a string containing screen resolution and DPI info.
    /// </summary>
    /// <remarks>
    /// A parent/focused control may better determine what screen we're currently on.
    /// </remarks>
    public static String GetScreenInfo(Control parentControl)
    {
        var result = new StringBuilder();

        // Document each display to determine current mode
        var screenFocused = parentControl != null ? Screen.FromControl(parentControl) : null;
        var screens = Screen.AllScreens;
        // Screens are listed in the order Screen.AllScreens returns them, one formatted entry
        // each.
        foreach (Screen scr in screens)
        {
            // Characters matched by the resolved pattern are removed from the device name before
            // it is printed.
            String deviceName = System.Text.RegularExpressions.Regex.Replace(scr.DeviceName, 
                                                                             StringResolver.ResolveString(-1191112799), 
                                                                             string.Empty);

            // When parentControl is null, screenFocused is null and Equals never matches, so no
            // screen gets the marker suffix; InvariantCulture keeps the numbers and rectangles
            // culture-independent.
            result.AppendFormat(CultureInfo.InvariantCulture,
                                StringResolver.ResolveString(-1191113643),
                                deviceName + (scr.Equals(screenFocused) ? StringResolver.ResolveString(-1191113680) : String.Empty),
                                scr.Primary,
                                scr.BitsPerPixel,
                                scr.Bounds,
                                scr.WorkingArea);
        }

        // Document the DPI of the control's graphics context.
        if (parentControl != null)
        {
            // DPI comes from the control's own graphics context, which the using block disposes;
            // without a control this part is skipped.
            using (var desktop = parentControl.CreateGraphics())
            {
                result.AppendFormat(CultureInfo.InvariantCulture,
                                     StringResolver.ResolveString(-1191113689),
                                     desktop.DpiX,
                                     desktop.DpiY);
            }
        }
        
        return result.ToString();
    }

    /// <summary>
    /// Collects OS, processor, monitor, runtime, environment-variable and entry-assembly details.
    /// The outer catch keeps the text appended before any failure.
    /// </summary>
    private static string BasicEnvironmentInfo()
    {
        StringBuilder sb = new StringBuilder();

        try
        {
            sb.AppendFormat(StringResolver.ResolveString(-1191113483), Environment.OSVersion.ToString());
            sb.AppendFormat(StringResolver.ResolveString(-1191113578), Environment.ProcessorCount);
            sb.AppendFormat(StringResolver.ResolveString(-1191113538), SystemInformation.PrimaryMonitorSize.ToString());
            sb.AppendFormat(StringResolver.ResolveString(-1191113397), SystemInformation.MonitorCount.ToString());
            // Passing null lists the screens without marking a focused one and without DPI lines.
            sb.Append(GetScreenInfo(null));
            sb.AppendFormat(StringResolver.ResolveString(-1191113362), SystemInformation.UIEffectsEnabled.ToString());
            sb.AppendFormat(StringResolver.ResolveString(-1191113415), SystemInformation.Network);
            sb.AppendFormat(StringResolver.ResolveString(-1191113255), Environment.Version.ToString());
            sb.AppendLine(StringResolver.ResolveString(-1191113217));

            // Environment variables
            foreach (System.Collections.DictionaryEntry de in Environment.GetEnvironmentVariables())
            {
                // One line per environment variable, in the order the returned dictionary
                // enumerates them.
                sb.AppendFormat(StringResolver.ResolveString(-1191113335), de.Key, de.Value);
            }

            // Document host path and assembly strong name
            var entryAssembly = System.Reflection.Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null, for example when the process was not started from
            // a managed executable, so these lines are skipped then.
            if (entryAssembly != null)
            {
                sb.AppendFormat(StringResolver.ResolveString(-1191113287), entryAssembly.FullName);
                sb.AppendFormat(StringResolver.ResolveString(-1191114154), entryAssembly.CodeBase); //--note: can be (null)
            }

            // A failure to open the configuration drops only the config-path line.
            try
            {
                var appConfig = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                sb.AppendFormat(StringResolver.ResolveString(-1191114121), appConfig.FilePath);
            }
            catch (Exception) { };
        }
        catch { } //--best effort

        return sb.ToString();
    }

    /// <summary>
    /// Lists each ControllerCatalog entry, then each MappingCatalog entry, by name with its id
    /// split into a high byte and a low byte.
    /// </summary>
    public static string GetDeviceInfo()
    {
        StringBuilder sb = new StringBuilder(StringResolver.ResolveString(-1191114213));

        try
        {
            for (int i = 0; i < ControllerCatalog.Count(); i++)
            {
                ControllerMessage message = ControllerCatalog.GetAt(i);
                // If Id cannot be converted to a 16-bit unsigned value, Convert throws and the
                // catch ends the listing with the lines written so far. For example, id 4660
                // (0x1234) prints high 18 and low 52.
                ushort id = Convert.ToUInt16(message.Id);
                sb.AppendFormat(StringResolver.ResolveString(-1191114185), message.Name, (id & 0xFF00) >> 8, id & 0xFF);
            }

            sb.AppendLine(StringResolver.ResolveString(-1191114193));

            for (int i = 0; i < MappingCatalog.Count(); i++)
            {
                MappingEntry entry = MappingCatalog.GetAt(i);
                ushort id = Convert.ToUInt16(entry.Id);
                sb.AppendFormat(StringResolver.ResolveString(-1191114185), entry.Name, (id & 0xFF00) >> 8, id & 0xFF);
            }
        }
        catch { } //--best effort

        return sb.ToString();
    }

    /// <summary>
    /// First formats the type, message and stack trace of ex. It then rebuilds the text around that
    /// block, adding the innermost exception from GetBaseException. For an exception with no inner
    /// exception, that is ex itself, so its details appear twice.
    /// </summary>
    public static String DescribeException(Exception ex)
    {
        // Write a report about an exception and its innermost base exception.
        StringBuilder sb = new StringBuilder(
            string.Format(StringResolver.ResolveString(-1191114038), 
                          ex.GetType().FullName, ex.Message, ex.StackTrace));

        try
        {
            var baseException = ex.GetBaseException();
            if (baseException != null)
            {
                // Only a CodedException adds a code line: the code and its catalog message in
                // upper case, followed by a resolved separator.
                var codedException = baseException as CodedException;
                string codeMessage = string.Empty;
                if (codedException != null)
                {
                    codeMessage = string.Format(CultureInfo.CurrentCulture,
                                                StringResolver.ResolveString(-1191113985), 
                                                codedException.GetCode(), 
                                                ErrorCatalog.GetErrorMessage(codedException.GetCode()).ToUpper());
                }

                // The earlier text becomes the first format argument, so the outer details stay
                // ahead of the base exception's details.
                sb = new StringBuilder(string.Format(CultureInfo.CurrentCulture,
                                                     StringResolver.ResolveString(-1191114109), 
                                                     sb.ToString(),
                                                     baseException.GetType().FullName,
                                                     baseException.Message,
                                                     (!string.IsNullOrEmpty(codeMessage) ? (codeMessage + StringResolver.ResolveString(-1191113889)) : codeMessage),
                                                     baseException.StackTrace));
            }
        }
        catch { } // --too severe for anything, just eat this

        // If anything inside the try throws, sb still holds the first block, so the outer
        // exception alone is returned.
        return sb.ToString();
    }

    /// <summary>
    /// The input value is appended only when it is neither null nor empty.
    /// </summary>
    internal static String FormatHeader(Exception ex, string inputValue)
    {
        var result = new StringBuilder(string.Format(StringResolver.ResolveString(-1191113914), ex.Message));
        if (inputValue != null && inputValue.Length != 0)
        {
            result.AppendFormat(StringResolver.ResolveString(-1191113954), inputValue);
        }

        return result.ToString();
    }
}

/*
 * Sets up one test's MIDI environment: new temp paths, environment variables pointing the ports at
 * those files, and saved settings naming the ports. Connect opens a controller as the main window
 * does, Feed appends input lines, and Sent and WaitForSent read the output. Call and Field reach
 * non-public members by reflection, and Dispose deletes the files and the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Xplorer.Service.Settings;

/// <summary>
/// The ports on the winmm stand-in: the files the synth input and the automation input read and
/// the file the output writes, and settings that name the stand-in's ports.
/// </summary>
sealed class StandIn : IDisposable
{
    /// <summary>
    /// Each path carries a new GUID, so every instance gets its own files. The output file is not
    /// created here.
    /// </summary>
    public readonly string Output = Temp("out");
    public readonly string SynthInput = Temp("in1");
    public readonly string AutomationInput = Temp("in2");
    public readonly string Folder = Temp("dir");

    public StandIn()
    {
        File.WriteAllText(SynthInput, string.Empty);
        File.WriteAllText(AutomationInput, string.Empty);
        Directory.CreateDirectory(Folder);
        Environment.SetEnvironmentVariable("MIDI_STANDIN_OUT", Output);
        Environment.SetEnvironmentVariable("MIDI_STANDIN_IN1", SynthInput);
        Environment.SetEnvironmentVariable("MIDI_STANDIN_IN2", AutomationInput);
        // Settings are reset before they are read, so fields not set below come from the reset
        // state and not from an earlier saved test.
        SettingsStore.ResetSettings();
        AllUsersSettings settings = SettingsStore.GetSettings();
        settings.SynthOutputDeviceName = "Stand-in MIDI Out";
        settings.SynthInputDeviceName = "Stand-in MIDI In 1";
        settings.AutomationInputDeviceName = "Stand-in MIDI In 2";
        settings.SysexTransmitDelay = 1;
        settings.SmartAllNotesOff = false;
        settings.AutomationTable = new List<string>();
        SettingsStore.SaveSettings(settings);
    }

    static string Temp(string name)
    {
        return Path.Combine(Path.GetTempPath(), "standin-" + name + "-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// A controller on the stand-in's ports, as the main window connects it.
    /// </summary>
    public SynthMatrixController Connect()
    {
        SynthMatrixController controller = new SynthMatrixController();
        controller.SetOutputDevice(SettingsStore.GetSettings().SynthOutputDeviceName);
        controller.SetInputDevice(SettingsStore.GetSettings().SynthInputDeviceName);
        controller.SetAutomationInputDevice(SettingsStore.GetSettings().AutomationInputDeviceName);
        controller.SetSysexTransmitDelay(1);
        controller.SetMidiChannel(0);
        return controller;
    }

    public string[] Sent()
    {
        // Returns an empty array until the output file exists, so polling works before anything is
        // sent and after ClearSent.
        return File.Exists(Output) ? File.ReadAllLines(Output) : new string[0];
    }

    public void ClearSent()
    {
        File.Delete(Output);
    }

    /// <summary>
    /// Waits until the output holds a line that the condition accepts.
    /// </summary>
    public bool WaitForSent(Func<string, bool> condition)
    {
        return Wait(() => Sent().Any(condition));
    }

    public static bool Wait(Func<bool> condition)
    {
        for (int i = 0; i < 500 && !condition(); i++)
            Thread.Sleep(10);
        return condition();
    }

    public static void Feed(string input, params string[] lines)
    {
        // Each line gets a newline, so two lines append "B0 07 64\nF0 01 F7\n" and the reader sees
        // complete lines.
        File.AppendAllText(input, string.Join("\n", lines) + "\n");
    }

    public static string Hex(byte[] bytes)
    {
        // BitConverter gives uppercase pairs joined by dashes, and spaces make them match the
        // output lines, as in F0 10 02.
        return BitConverter.ToString(bytes).Replace('-', ' ');
    }

    public static object Call(object target, string name, params object[] arguments)
    {
        // GetMethods on a derived type omits private methods declared in its base class, so the
        // base type's non-public instance methods are added. The first match by name and argument
        // count wins.
        MethodInfo method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.FlattenHierarchy)
            .Concat(target.GetType().BaseType.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
            .First(m => m.Name == name && m.GetParameters().Length == arguments.Length);
        try
        {
            return method.Invoke(target, arguments);
        }
        catch (TargetInvocationException e)
        {
            // Rethrowing the inner exception lets Assert.Throws see the type the method threw, not
            // the reflection wrapper.
            throw e.InnerException;
        }
    }

    public static object Field(object target, string name)
    {
        // Walks up through base types, because GetField does not return a base class's private
        // fields for a derived type.
        for (Type type = target.GetType(); ; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (field != null)
                return field.GetValue(target);
        }
    }

    public void Dispose()
    {
        foreach (string file in new[] { Output, SynthInput, AutomationInput })
            File.Delete(file);
        Directory.Delete(Folder, true);
    }
}

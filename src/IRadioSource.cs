/// <summary>
/// A control that shows and edits one integer parameter.
/// </summary>
public interface IRadioSource
{
    int Value { get; set; }

    int Minimum { get; set; }

    int Maximum { get; set; }

    int Step { get; set; }

    /// <summary>
    /// The parameter's divisor, handed on from the parameter the control is bound to.
    /// </summary>
    int Divisor { get; set; }
}

/// <summary>
/// A page of the settings dialog: filled once by Initialize, written back by SaveSettings.
/// </summary>
public interface ISettingsPanel
{
    bool IsInitialized { get; }

    void Initialize();

    void SaveSettings();
}

/// <summary>
/// The two ways a knob follows the mouse: Vertical (also called Linear) follows the vertical drag,
/// Rotational (also called Circular) follows the angle around the knob.
/// </summary>
public enum DragMode
{
    Vertical,
    Rotational,
    Linear = Vertical,
    Circular = Rotational
}

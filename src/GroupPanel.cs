using System.Linq;
using System.Windows.Forms;

/// <summary>
/// A group of radio options; Value is the index of the checked option.
/// </summary>
public class GroupPanel : Panel, IRadioSource
{
    public delegate void ModeChangeHandler(object sender);

    private ModeChangeHandler modeChanged;

    public int Minimum { get; set; }

    public int Maximum { get; set; }

    public int Step { get; set; }

    public int Divisor { get; set; }

    public int Value
    {
        get
        {
            RadioButton[] options = Options();
            for (int i = 0; i < options.Length; i++)
            {
                if (options[i].Checked)
                {
                    return i;
                }
            }
            return 0;
        }
        set
        {
            RadioButton[] options = Options();
            if (value >= 0 && value < options.Length)
            {
                options[value].Checked = true;
            }
        }
    }

    public void AddModeChanged(ModeChangeHandler handler)
    {
        modeChanged += handler;
    }

    /// <summary>
    /// Follows the given option once it is checked and raises the mode change.
    /// </summary>
    public void SelectByRadio(RadioButton option)
    {
        if (option.Checked && Controls.Contains(option))
        {
            ModeChangeHandler handler = modeChanged;
            if (handler != null)
            {
                handler(this);
            }
        }
    }

    private RadioButton[] Options()
    {
        return Controls.OfType<RadioButton>().ToArray();
    }
}

/// <summary>
/// One option of a GroupPanel.
/// </summary>
public class RadioOption : RadioButton
{
}

/*
 * Builds the status text shown in a CanvasPanel: a program column, a changed-parameter name column
 * and a value column, each padded to the panel's LogTextWidth. The Refresh methods only record
 * what changed and set writeRequired. WriteStatusLine does the work later, and does nothing until
 * one of them or MarkClearRequired has run. A later Refresh before a write replaces the pending
 * control or modulation, so only the last change is shown. Both are dropped once written, so the
 * next write shows just the program unless something new was recorded.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows.Forms;

internal sealed class StatusLineBuilder
{
    private ControllerBase controller;

    private CanvasPanel statusPanel;

    /// <summary>
    /// Turns a control's Tag string into the resource key looked up for its display name.
    /// </summary>
    private Func<string, string> expandLabel;

    private bool writeRequired;

    private bool clearRequired;

    private IRadioSource changedControl = null;

    private IModulationSource changedModulation = null;

    private bool showNoSource;

    /// <summary>
    /// Private so the builder can't exist without its panel, controller and label expander.
    /// </summary>
    private StatusLineBuilder()
    {
    }

    internal StatusLineBuilder(CanvasPanel statusPanel, ControllerBase controller, Func<string, string> expandLabel)
    {
        this.statusPanel = statusPanel;
        this.controller = controller;
        this.expandLabel = expandLabel;
    }

    internal void Refresh()
    {
        Refresh(null, null, false);
    }

    internal void RefreshFromControl(IRadioSource parameter)
    {
        Refresh(parameter, null, false);
    }

    internal void RefreshFromModulation(IModulationSource matrix, bool noneSelected)
    {
        Refresh(null, matrix, noneSelected);
    }

    private void Refresh(IRadioSource parameter, IModulationSource matrix, bool noneSelected)
    {
        changedControl = parameter;
        changedModulation = matrix;
        showNoSource = noneSelected;
        writeRequired = true;
    }

    internal void MarkClearRequired()
    {
        writeRequired = true;
        clearRequired = true;
    }

    internal void WriteStatusLine()
    {
        if (!writeRequired)
            return;

        if (clearRequired)
        {
            statusPanel.SetMessage(string.Empty);
            clearRequired = false;
        }

        ResourceManager resourceManager = LocalizedResources.GetResourceManager();

        // The controller must be a SynthMatrixController; any other ControllerBase makes this cast
        // throw InvalidCastException.
        SynthMatrixController matrixController = (SynthMatrixController)controller;
        string programFormat = "Sound {0} {1}";
        int programNumberValue = matrixController.ActiveProgramNumber;
        // Program 7 in a bank named A gives "Sound 007 A".
        string programNumber = string.Format(programFormat,
            programNumberValue.ToString("D3", CultureInfo.InvariantCulture), matrixController.GetActiveSoundBankName());

        string changedParameterName = string.Empty;
        string changedParameterValue = string.Empty;

        if (changedControl != null)
        {
            string valueText = null;
            if (changedControl is DimmableCheckBox)
            {
                // A Value of 1 shows "-"; any other value shows "+".
                valueText = changedControl.Value == 1 ? "-" : "+";
            }
            else if (changedControl is ComboSelector)
            {
                TaggedValue selectedValue = (TaggedValue)((ComboSelector)changedControl).SelectedItem;
                valueText = selectedValue.ToString();
            }
            else if (changedControl is GroupPanel)
            {
                GroupPanel group = (GroupPanel)changedControl;
                // With no button checked, valueText stays null and formats as empty.
                RadioButton checkedButton = group.Controls.OfType<RadioButton>().Where(button => button.Checked).FirstOrDefault();
                if (checkedButton != null)
                {
                    valueText = checkedButton.Text;
                }
            }
            else
            {
                int value = changedControl.Value;
                valueText = value.ToString("D3", CultureInfo.InvariantCulture);
            }

            string marker = expandLabel((string)((Control)changedControl).Tag);
            string localizedText = resourceManager.GetString(marker);
            // Falls back to the expanded key itself when the resource manager has no text for it.
            string changedParameterText = string.IsNullOrEmpty(localizedText) ? marker : localizedText;
            changedParameterName = string.Format(CultureInfo.InvariantCulture, StringResolver.ResolveString(-1191074013), changedParameterText, valueText);

            // When name and value together exceed one column, the name is written alone as " name
            // =" and the value moves to the third column.
            if (changedParameterName.Length > statusPanel.LogTextWidth())
            {
                changedParameterName = string.Format(CultureInfo.InvariantCulture, " {0} =", changedParameterText);
                changedParameterValue = valueText;
            }

            changedControl = null;
        }
        else if (changedModulation != null)
        {
            var sourceName = Enum.GetName(changedModulation.Source.GetType(),
                                        changedModulation.Source);
            var noneName = Enum.GetName(typeof(ModulationEnums.EnumModulationSourcesModMatrix), ModulationEnums.EnumModulationSourcesModMatrix.NONE);
            // The check compares enum names, so any source whose name equals NONE's counts as no
            // source.
            if (sourceName != noneName)
            {
               changedParameterName = string.Format(CultureInfo.InvariantCulture, " {0}:  {1}  =",
                    EnumNameFormatter.GetEnumValueText(typeof(ModulationEnums.EnumModulationSourcesModMatrix),
                    (int)changedModulation.Source, resourceManager),
                    EnumNameFormatter.GetEnumValueText(typeof(ModulationEnums.EnumModulationDestinations),
                    (int)changedModulation.Destination, resourceManager)
                    );

               // An Amount of -5 gives " 005  -"; the sign goes after the magnitude.
               changedParameterValue = string.Format(CultureInfo.InvariantCulture, " {0}  {1}",
                    Math.Abs(changedModulation.Amount).ToString("D3"),
                    changedModulation.Amount < 0 ? "-" : "+");
            }
            else if (showNoSource)
            {
               changedParameterName = string.Format(CultureInfo.InvariantCulture, " No Source");

               changedParameterValue = string.Format(CultureInfo.InvariantCulture, " Endpoint: {0}",
                    EnumNameFormatter.GetEnumValueText(typeof(ModulationEnums.EnumModulationDestinations),
                    (int)changedModulation.Destination, resourceManager));

               // A NONE source writes nothing unless noneSelected was passed; the flag is cleared
               // only after it has been shown once.
               showNoSource = false;
            }

            changedModulation = null;
        }

        string statusFormat = "{0}{1}{2}";
        statusPanel.SetMessage(string.Format(CultureInfo.InvariantCulture, statusFormat,
           programNumber.PadRight(statusPanel.LogTextWidth()),
           changedParameterName.PadRight(statusPanel.LogTextWidth()),
           changedParameterValue.PadRight(statusPanel.LogTextWidth())));

        writeRequired = false;
   }
}

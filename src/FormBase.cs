using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Dordarix.MidiController.Service;

/// <summary>
/// Base form binding tagged controls to the parameters of a controller.
/// </summary>
public partial class FormBase : Form
{
    private ParameterEntry _entry;
    private string _caption = string.Empty;
    private Dictionary<string, Control> _controlsMap = new Dictionary<string, Control>();

    /// <summary>
    /// The controller the form's controls are bound to.
    /// </summary>
    protected virtual ControllerBase Controller
    {
        get { return null; }
    }

    protected ControllerBase GetController()
    {
        return Controller;
    }

    protected virtual string GetCaption()
    {
        return _caption;
    }
    protected virtual void SetCaption(string value)
    {
        _caption = value;
    }
    protected virtual Dictionary<string, Control> GetControlMap()
    {
        return _controlsMap;
    }
    protected virtual void AttachController()
    {
        BindControlTree(this);
        // Subscribes after the tree walk, so the control map is filled before any change
        // notification is handled.
        GetController().ParameterChanged += new EventHandler<ControllerBase.ParameterChange>(OnParameterChanged);
    }
    protected virtual void BindControlTree(Control n)
    {
        var b = n as IRadioSource;
        if (b != null)
        {
            var tag = (string)n.Tag;
            var parameter = GetController().FindParameter(tag);
            if (parameter == null)
            {
                // A tag containing "_OT" that has no parameter is retried with "_MR" in its place.
                tag = tag.Replace("_OT", "_MR");
                parameter = GetController().FindParameter(tag);
            }
            if (parameter != null)
            {
                b.Minimum = parameter.Minimum;
                b.Maximum = parameter.Maximum;
                b.Divisor = parameter.Divisor;
                b.Value = parameter.Value;
                // Keyed by the name the control is bound under, which change notifications carry.
                // Dictionary.Add throws if two controls share a name.
                GetControlMap().Add(tag, n);
                Logger.WriteLine(this, System.Diagnostics.TraceLevel.Verbose, string.Format("EnumerateControls: Adding name:{0} tag:{1} CCName:{2}", n.Name, n.Tag, tag));
            }
            else
                Logger.WriteLine(this, System.Diagnostics.TraceLevel.Warning, string.Format("EnumerateControls: Route not found for CCName:{0}", tag));
        }
        // Children are visited even when the parent is not an IRadioSource, so nested containers
        // are covered.
        foreach (var c in n.Controls) BindControlTree((Control)c);
    }
    protected virtual void DetachController()
    {
        // A new delegate for the same target and method compares equal, so this removes the
        // handler added in Bind.
        GetController().ParameterChanged -= new EventHandler<ControllerBase.ParameterChange>(OnParameterChanged);
        GetControlMap().Clear();
    }
    protected virtual void SetParameterValue(string name, int value)
    {
        // Controller errors are logged as warnings and not rethrown.
        try
        {
            GetController().SetParameter(name, value);
        }
        catch (Exception ex)
        {
            Logger.WriteLine(this, System.Diagnostics.TraceLevel.Warning, DiagnosticReport.DescribeException(ex));
        }
    }
    protected virtual void HandleMouseDown(object sender, MouseEventArgs e) // CC: Begin.
    {
        var n = (Control)sender;
        if (n != null)
        {
            var number = GetController().GetNameIndex()[(string)n.Tag];
            GetController().SetHeldControllerNumber(number);
        }
    }
    protected virtual void HandleMouseUp(object sender, MouseEventArgs e) // CC: End.
    {
        // Mouse-up always sends 128, whichever control was pressed.
        GetController().SetHeldControllerNumber(128);
    }
    protected virtual void OnShutdown()
    {
        GetController().Stop();
        GetController().Terminate();
        DetachController();
    }
    /// <summary>
    /// Tear down controls and controller bindings.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
        // Shutdown runs before the Closing event is raised, whatever e.Cancel is set to
        // afterwards.
        OnShutdown();
        base.OnClosing(e);
    }

    /// <summary>
    /// Actions to take place once a parameter of the controller has changed value.
    /// </summary>
    /// <param name="sender">Context this is invoked from. (Issuer of event.)</param>
    /// <param name="e">The name and new value of the parameter.</param>
    protected virtual void OnParameterChanged(object sender, ControllerBase.ParameterChange e)
    {
        Control n = null;
        // Names not bound to a control land here and are logged.
        if (GetControlMap().TryGetValue(e.Name, out n))
        {
            var b = n as IRadioSource;
            if (b != null)
            {
                b.Value = e.Value;
                Logger.WriteLine(this, System.Diagnostics.TraceLevel.Info, string.Format("HandleSeqChanged: {0} _out: {1}", e.Name, e.Value));
            }
        }
        else
            Logger.WriteLine(this, System.Diagnostics.TraceLevel.Warning, string.Format("HandleSeqChanged: {0} not found.", e.Name));
    }
}

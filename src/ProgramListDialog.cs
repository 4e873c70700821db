using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Dordarix.MidiController
{
    /// <summary>
    /// Lists a patch's parameters with their values; the checked ones keep the value shown (which
    /// can be edited) when the patch is randomized, the others get random values.
    /// </summary>
    internal sealed class ProgramListDialog : Form
    {
        private readonly ListView list = new ListView();
        private readonly Button okButton = new Button();
        private readonly Button cancelButton = new Button();

        public ProgramListDialog()
        {
            SuspendLayout();
            Text = StringResolver.ResolveString(-1191082550);
            ClientSize = new Size(400, 420);
            StartPosition = FormStartPosition.CenterParent;
            list.Location = new Point(12, 12);
            list.Size = new Size(376, 360);
            list.View = View.Details;
            list.CheckBoxes = true;
            list.LabelEdit = false;
            list.FullRowSelect = true;
            list.Columns.Add("Parameter", 250);
            list.Columns.Add("Value", 100);
            okButton.Location = new Point(232, 385);
            okButton.Size = new Size(75, 23);
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            cancelButton.Location = new Point(313, 385);
            cancelButton.Size = new Size(75, 23);
            cancelButton.Text = "Cancel";
            cancelButton.DialogResult = DialogResult.Cancel;
            AcceptButton = okButton;
            CancelButton = cancelButton;
            Controls.Add(list);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            ResumeLayout(false);
        }

        /// <summary>
        /// Fills the list from the patch's parameters, none of them checked.
        /// </summary>
        public void SetPrograms(object patch)
        {
            list.Items.Clear();
            foreach (Parameter parameter in ((Patch)patch).GetAllParameters().Values)
            {
                ListViewItem item = list.Items.Add(parameter.Name);
                item.Name = parameter.Name;
                item.SubItems.Add(parameter.Value.ToString(CultureInfo.InvariantCulture));
            }
            list.Sort();
        }

        /// <summary>
        /// The checked parameters with their values.
        /// </summary>
        public Dictionary<string, string> GetPrograms()
        {
            Dictionary<string, string> programs = new Dictionary<string, string>();
            foreach (ListViewItem item in list.CheckedItems)
            {
                programs[item.Name] = item.SubItems[1].Text;
            }
            return programs;
        }
    }
}

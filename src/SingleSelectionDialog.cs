/*
 * Shows a modal drop-down of controller names read from the controller catalog as the dialog is
 * built, and reports the accepted position to the caller. Only OK copies the selection into the
 * index field, and each show restores that index, so after Cancel, reopening shows the previous
 * choice.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[ComVisible(true)]
public sealed class SingleSelectionDialog : Form
{
   private int selectedIndex;

   private IContainer components;

   private Label sourceLabel;

   private ComboBox sourceComboBox;

   private Button cancelButton;

   private Button okButton;

   public SingleSelectionDialog()
   {
      InitializeComponent();
      if (ControllerCatalog.GetCount() > 0)
      {
         for (int i = 0; i < ControllerCatalog.GetCount(); i++)
         {
            sourceComboBox.Items.Add(ControllerCatalog.GetController(i).Name);
         }

         sourceComboBox.SelectedIndex = selectedIndex;
      }
   }

   protected override void OnShown(EventArgs e)
   {
      if (sourceComboBox.Items.Count > 0)
      {
         // Re-applying the stored index here undoes any selection left from a cancelled showing of
         // the same instance.
         sourceComboBox.SelectedIndex = selectedIndex;
      }

      base.OnShown(e);
   }

   /// <summary>
   /// Keeps the old index when the list is empty rather than storing -1.
   /// </summary>
   private void OnOkClick(object sender, EventArgs e)
   {
      if (sourceComboBox.Items.Count > 0)
      {
         selectedIndex = sourceComboBox.SelectedIndex;
      }

      base.DialogResult = DialogResult.OK;
   }

   private void OnCancelClick(object sender, EventArgs e)
   {
      base.DialogResult = DialogResult.Cancel;
   }

   public int GetSelectedIndex()
   {
      // An empty controller catalog means the index points at nothing, so the call throws instead
      // of returning it.
      if (ControllerCatalog.GetCount() == 0)
      {
         throw new InvalidOperationException();
      }

      return selectedIndex;
   }

   protected override void Dispose(bool disposing)
   {
      if (disposing && components != null)
      {
         components.Dispose();
      }

      base.Dispose(disposing);
   }

   private void InitializeComponent()
   {
      sourceLabel = new Label();
      sourceComboBox = new ComboBox();
      cancelButton = new Button();
      okButton = new Button();
      SuspendLayout();
      sourceLabel.AutoSize = true;
      sourceLabel.Location = new Point(84, 9);
      sourceLabel.Name = StringResolver.ResolveString(-1191100869);
      sourceLabel.Size = new Size(31, 13);
      sourceLabel.TabIndex = 13;
      sourceLabel.Text = StringResolver.ResolveString(-1191100886);
      sourceComboBox.AccessibleDescription = StringResolver.ResolveString(-1191100771);
      sourceComboBox.AccessibleName = StringResolver.ResolveString(-1191108120);
      sourceComboBox.AccessibleRole = AccessibleRole.DropList;
      sourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      sourceComboBox.FormattingEnabled = true;
      sourceComboBox.Location = new Point(13, 25);
      sourceComboBox.Name = StringResolver.ResolveString(-1191108224);
      sourceComboBox.Size = new Size(186, 21);
      sourceComboBox.TabIndex = 12;
      cancelButton.AccessibleDescription = StringResolver.ResolveString(-1191108232);
      cancelButton.AccessibleName = StringResolver.ResolveString(-1191108336);
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Location = new Point(124, 75);
      cancelButton.Name = StringResolver.ResolveString(-1191108321);
      cancelButton.Size = new Size(75, 23);
      cancelButton.TabIndex = 11;
      cancelButton.Text = StringResolver.ResolveString(-1191108336);
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += OnCancelClick;
      okButton.AccessibleDescription = StringResolver.ResolveString(-1191108418);
      okButton.AccessibleName = StringResolver.ResolveString(-1191108265);
      okButton.DialogResult = DialogResult.OK;
      okButton.Location = new Point(13, 75);
      okButton.Name = StringResolver.ResolveString(-1191108288);
      okButton.Size = new Size(75, 23);
      okButton.TabIndex = 10;
      okButton.Text = StringResolver.ResolveString(-1191108239);
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += OnOkClick;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(218, 114);
      base.Controls.Add(sourceLabel);
      base.Controls.Add(sourceComboBox);
      base.Controls.Add(cancelButton);
      base.Controls.Add(okButton);
      base.Name = StringResolver.ResolveString(-1191100557);
      Text = StringResolver.ResolveString(-1191100576);
      ResumeLayout(false);
      PerformLayout();
   }
}

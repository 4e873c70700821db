/*
 * Shows a modal choice of one controller entry and one mapping entry, each listed by name in a
 * drop-down list filled from its catalog when the dialog is built. The chosen positions are copied
 * into the two index fields only when OK is clicked. They are put back into the lists each time
 * the dialog is shown, so a reused instance reopens on the last accepted choice. After the dialog
 * closes, callers read the indices through the two getters, which throw while the matching catalog
 * is empty.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[ComVisible(true)]
public sealed class DualSelectionDialog : Form
{
   /// <summary>
   /// Position in the controller list last accepted with OK; it starts at 0, which picks the first
   /// entry.
   /// </summary>
   private int sourceIndex;

   private int profileIndex;

   private System.ComponentModel.IContainer components = null;

   private Button okButton;

   private Button cancelButton;

   private ComboBox sourceComboBox;

   private ComboBox profileComboBox;

   private Label sourceLabel;

   private Label profileLabel;

   public DualSelectionDialog()
   {
      InitializeComponent();
      // The count guard keeps SelectedIndex from being set on an empty list, where index 0 would
      // be out of range.
      if (ControllerCatalog.GetCount() > 0)
      {
         for (int i = 0; i < ControllerCatalog.GetCount(); i++)
         {
            sourceComboBox.Items.Add(ControllerCatalog.GetController(i).Name);
         }

         sourceComboBox.SelectedIndex = sourceIndex;
      }

      if (MappingCatalog.GetCount() > 0)
      {
         for (int j = 0; j < MappingCatalog.GetCount(); j++)
         {
            profileComboBox.Items.Add(MappingCatalog.GetMapping(j).Name);
         }

         profileComboBox.SelectedIndex = sourceIndex;
      }
   }

   protected override void OnShown(EventArgs e)
   {
      // Re-applying the stored indices here undoes any selection left from a cancelled showing of
      // the same instance.
      if (sourceComboBox.Items.Count > 0)
      {
         sourceComboBox.SelectedIndex = sourceIndex;
      }

      if (profileComboBox.Items.Count > 0)
      {
         profileComboBox.SelectedIndex = profileIndex;
      }

      base.OnShown(e);
   }

   /// <summary>
   /// An empty list leaves its index untouched, since SelectedIndex would be -1 there.
   /// </summary>
   private void OnOkClick(object sender, EventArgs e)
   {
      if (sourceComboBox.Items.Count > 0)
      {
         sourceIndex = sourceComboBox.SelectedIndex;
      }

      if (profileComboBox.Items.Count > 0)
      {
         profileIndex = profileComboBox.SelectedIndex;
      }

      base.DialogResult = DialogResult.OK;
   }

   private void OnCancelClick(object sender, EventArgs e)
   {
      base.DialogResult = DialogResult.Cancel;
   }

   public int GetSourceIndex()
   {
      if (ControllerCatalog.GetCount() == 0)
      {
         throw new InvalidOperationException();
      }

      return sourceIndex;
   }

   public int GetProfileIndex()
   {
      if (MappingCatalog.GetCount() == 0)
      {
         throw new InvalidOperationException();
      }

      return profileIndex;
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
      okButton = new Button();
      cancelButton = new Button();
      sourceComboBox = new ComboBox();
      profileComboBox = new ComboBox();
      sourceLabel = new Label();
      profileLabel = new Label();
      SuspendLayout();
      okButton.AccessibleDescription = StringResolver.ResolveString(-1191108418);
      okButton.AccessibleName = StringResolver.ResolveString(-1191108265);
      okButton.DialogResult = DialogResult.OK;
      okButton.Location = new Point(12, 122);
      okButton.Name = StringResolver.ResolveString(-1191108288);
      okButton.Size = new Size(75, 23);
      okButton.TabIndex = 0;
      okButton.Text = StringResolver.ResolveString(-1191108239);
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += OnOkClick;
      cancelButton.AccessibleDescription = StringResolver.ResolveString(-1191108232);
      cancelButton.AccessibleName = StringResolver.ResolveString(-1191108336);
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Location = new Point(123, 122);
      cancelButton.Name = StringResolver.ResolveString(-1191108321);
      cancelButton.Size = new Size(75, 23);
      cancelButton.TabIndex = 1;
      cancelButton.Text = StringResolver.ResolveString(-1191108336);
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += OnCancelClick;
      sourceComboBox.AccessibleDescription = StringResolver.ResolveString(-1191108304);
      sourceComboBox.AccessibleName = StringResolver.ResolveString(-1191108120);
      sourceComboBox.AccessibleRole = AccessibleRole.DropList;
      sourceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      sourceComboBox.FormattingEnabled = true;
      sourceComboBox.Location = new Point(12, 25);
      sourceComboBox.Name = StringResolver.ResolveString(-1191108224);
      sourceComboBox.Size = new Size(186, 21);
      sourceComboBox.TabIndex = 2;
      profileComboBox.AccessibleDescription = StringResolver.ResolveString(-1191108172);
      profileComboBox.AccessibleName = StringResolver.ResolveString(-1191100819);
      profileComboBox.AccessibleRole = AccessibleRole.DropList;
      profileComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      profileComboBox.FormattingEnabled = true;
      profileComboBox.Location = new Point(12, 72);
      profileComboBox.Name = StringResolver.ResolveString(-1191100924);
      profileComboBox.Size = new Size(186, 21);
      profileComboBox.TabIndex = 3;
      sourceLabel.AutoSize = true;
      sourceLabel.Location = new Point(83, 9);
      sourceLabel.Name = StringResolver.ResolveString(-1191100869);
      sourceLabel.Size = new Size(31, 13);
      sourceLabel.TabIndex = 4;
      sourceLabel.Text = StringResolver.ResolveString(-1191100886);
      profileLabel.AutoSize = true;
      profileLabel.Location = new Point(83, 56);
      profileLabel.Name = StringResolver.ResolveString(-1191100714);
      profileLabel.Size = new Size(39, 13);
      profileLabel.TabIndex = 5;
      profileLabel.Text = StringResolver.ResolveString(-1191100728);
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(217, 157);
      base.Controls.Add(profileLabel);
      base.Controls.Add(sourceLabel);
      base.Controls.Add(profileComboBox);
      base.Controls.Add(sourceComboBox);
      base.Controls.Add(cancelButton);
      base.Controls.Add(okButton);
      base.Name = StringResolver.ResolveString(-1191100681);
      Text = StringResolver.ResolveString(-1191100696);
      ResumeLayout(false);
      PerformLayout();
   }
}

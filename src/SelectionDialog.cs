/*
 * Shows a modal drop-down of mapping names taken from the mapping catalog when the dialog is
 * built, and lets the caller read back the chosen position. The index is stored only on OK and is
 * put back into the list on every show, so a reused instance reopens on the last accepted entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[ComVisible(true)]
public sealed class SelectionDialog : Form
{
   private int selectedIndex;

   private IContainer components;

   private Label profileLabel;

   private ComboBox profileComboBox;

   private Button cancelButton;

   private Button okButton;

   public SelectionDialog()
   {
      InitializeComponent();
      if (MappingCatalog.GetCount() > 0)
      {
         for (int i = 0; i < MappingCatalog.GetCount(); i++)
         {
            profileComboBox.Items.Add(MappingCatalog.GetMapping(i).Name);
         }

         // The index is still 0 here, so a new dialog opens on the first mapping; the count guard
         // keeps this off an empty list.
         profileComboBox.SelectedIndex = selectedIndex;
      }
   }

   protected override void OnShown(EventArgs e)
   {
      if (profileComboBox.Items.Count > 0)
      {
         profileComboBox.SelectedIndex = selectedIndex;
      }

      base.OnShown(e);
   }

   /// <summary>
   /// Keeps the old index when the list is empty rather than storing -1.
   /// </summary>
   private void OnOkClick(object sender, EventArgs e)
   {
      if (profileComboBox.Items.Count > 0)
      {
         selectedIndex = profileComboBox.SelectedIndex;
      }

      base.DialogResult = DialogResult.OK;
   }

   private void OnCancelClick(object sender, EventArgs e)
   {
      base.DialogResult = DialogResult.Cancel;
   }

   public int GetSelectedIndex()
   {
      // With no mappings there is no entry the index could point to, so reading it throws.
      if (MappingCatalog.GetCount() == 0)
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
      profileLabel = new Label();
      profileComboBox = new ComboBox();
      cancelButton = new Button();
      okButton = new Button();
      SuspendLayout();
      profileLabel.AutoSize = true;
      profileLabel.Location = new Point(84, 9);
      profileLabel.Name = StringResolver.ResolveString(-1191100714);
      profileLabel.Size = new Size(39, 13);
      profileLabel.TabIndex = 9;
      profileLabel.Text = StringResolver.ResolveString(-1191100728);
      profileComboBox.AccessibleDescription = StringResolver.ResolveString(-1191108172);
      profileComboBox.AccessibleName = StringResolver.ResolveString(-1191100819);
      profileComboBox.AccessibleRole = AccessibleRole.DropList;
      profileComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
      profileComboBox.FormattingEnabled = true;
      profileComboBox.Location = new Point(13, 25);
      profileComboBox.Name = StringResolver.ResolveString(-1191100924);
      profileComboBox.Size = new Size(186, 21);
      profileComboBox.TabIndex = 8;
      cancelButton.AccessibleDescription = StringResolver.ResolveString(-1191108232);
      cancelButton.AccessibleName = StringResolver.ResolveString(-1191108336);
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Location = new Point(124, 75);
      cancelButton.Name = StringResolver.ResolveString(-1191108321);
      cancelButton.Size = new Size(75, 23);
      cancelButton.TabIndex = 7;
      cancelButton.Text = StringResolver.ResolveString(-1191108336);
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += OnCancelClick;
      okButton.AccessibleDescription = StringResolver.ResolveString(-1191108418);
      okButton.AccessibleName = StringResolver.ResolveString(-1191108265);
      okButton.DialogResult = DialogResult.OK;
      okButton.Location = new Point(13, 75);
      okButton.Name = StringResolver.ResolveString(-1191108288);
      okButton.Size = new Size(75, 23);
      okButton.TabIndex = 6;
      okButton.Text = StringResolver.ResolveString(-1191108239);
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += OnOkClick;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(218, 114);
      base.Controls.Add(profileLabel);
      base.Controls.Add(profileComboBox);
      base.Controls.Add(cancelButton);
      base.Controls.Add(okButton);
      base.Name = StringResolver.ResolveString(-1191100648);
      Text = StringResolver.ResolveString(-1191100663);
      ResumeLayout(false);
      PerformLayout();
   }
}

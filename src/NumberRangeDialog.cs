/*
 * Lets the user pick a lower and an upper whole number, each from 0 to 127. The two up-down
 * controls start at 21 and 109, and each control's change handler moves the other control when the
 * pair would cross. The values are copied into the minimum and maximum fields at construction and
 * again on OK, so the getters report the last accepted pair. The setters check the range and then
 * update both the field and the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

[ComVisible(true)]
public sealed class NumberRangeDialog : Form
{
   private int minimum;

   private int maximum;

   private IContainer components;

   private Button okButton;

   private Button cancelButton;

   private NumericUpDown minimumUpDown;

   private GroupBox rangeGroupBox;

   private Label maximumLabel;

   private Label minimumLabel;

   private NumericUpDown maximumUpDown;

   public NumberRangeDialog()
   {
      InitializeComponent();
      StoreValues();
   }

   private void StoreValues()
   {
      minimum = (int)minimumUpDown.Value;
      maximum = (int)maximumUpDown.Value;
   }

   private void OnMinimumValueChanged(object sender, EventArgs e)
   {
      // For example, raising the minimum to 110 while the maximum is 109 lifts the maximum to 110.
      // That assignment fires the other handler, which finds 110 not below 110 and stops.
      if (minimumUpDown.Value > maximumUpDown.Value)
      {
         maximumUpDown.Value = minimumUpDown.Value;
      }
   }

   private void OnMaximumValueChanged(object sender, EventArgs e)
   {
      if (maximumUpDown.Value < minimumUpDown.Value)
      {
         minimumUpDown.Value = maximumUpDown.Value;
      }
   }

   private void OnOkClick(object sender, EventArgs e)
   {
      StoreValues();
      Close();
   }

   private void OnCancelClick(object sender, EventArgs e)
   {
      Close();
   }

   public int GetMinimum()
   {
      return minimum;
   }

   public void SetMinimum(int value)
   {
      if (value < 0 || value > 127)
      {
         throw new ArgumentOutOfRangeException(StringResolver.ResolveString(-1191100625), value, StringResolver.ResolveString(-1191100449));
      }

      minimum = value;
      minimumUpDown.Value = value;
      // This field check is still needed because the up-down handler moves only the control, not
      // the maximum field.
      if (minimum > maximum)
      {
         maximum = minimum;
         maximumUpDown.Value = maximum;
      }
   }

   public int GetMaximum()
   {
      return maximum;
   }

   public void SetMaximum(int value)
   {
      if (value < 0 || value > 127)
      {
         throw new ArgumentOutOfRangeException(StringResolver.ResolveString(-1191100417), value, StringResolver.ResolveString(-1191100434));
      }

      maximum = value;
      maximumUpDown.Value = value;
      if (maximum < minimum)
      {
         minimum = maximum;
         minimumUpDown.Value = maximum;
      }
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
      minimumUpDown = new NumericUpDown();
      rangeGroupBox = new GroupBox();
      maximumLabel = new Label();
      minimumLabel = new Label();
      maximumUpDown = new NumericUpDown();
      ((ISupportInitialize)minimumUpDown).BeginInit();
      rangeGroupBox.SuspendLayout();
      ((ISupportInitialize)maximumUpDown).BeginInit();
      SuspendLayout();
      okButton.DialogResult = DialogResult.OK;
      okButton.Location = new Point(18, 117);
      okButton.Name = StringResolver.ResolveString(-1191108288);
      okButton.Size = new Size(75, 23);
      okButton.TabIndex = 0;
      okButton.Text = StringResolver.ResolveString(-1191108239);
      okButton.UseVisualStyleBackColor = true;
      okButton.Click += OnOkClick;
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Location = new Point(142, 117);
      cancelButton.Name = StringResolver.ResolveString(-1191108321);
      cancelButton.Size = new Size(75, 23);
      cancelButton.TabIndex = 1;
      cancelButton.Text = StringResolver.ResolveString(-1191108336);
      cancelButton.UseVisualStyleBackColor = true;
      cancelButton.Click += OnCancelClick;
      minimumUpDown.Location = new Point(6, 43);
      minimumUpDown.Maximum = new decimal(new int[4] { 127, 0, 0, 0 });
      minimumUpDown.Name = StringResolver.ResolveString(-1191100495);
      minimumUpDown.Size = new Size(60, 20);
      minimumUpDown.TabIndex = 4;
      minimumUpDown.TextAlign = HorizontalAlignment.Right;
      minimumUpDown.Value = new decimal(new int[4] { 21, 0, 0, 0 });
      minimumUpDown.ValueChanged += OnMinimumValueChanged;
      rangeGroupBox.Controls.Add(maximumLabel);
      rangeGroupBox.Controls.Add(minimumLabel);
      rangeGroupBox.Controls.Add(maximumUpDown);
      rangeGroupBox.Controls.Add(minimumUpDown);
      rangeGroupBox.Location = new Point(12, 12);
      rangeGroupBox.Name = StringResolver.ResolveString(-1191100500);
      rangeGroupBox.Size = new Size(211, 88);
      rangeGroupBox.TabIndex = 5;
      rangeGroupBox.TabStop = false;
      rangeGroupBox.Text = StringResolver.ResolveString(-1191101372);
      maximumLabel.AutoSize = true;
      maximumLabel.Location = new Point(150, 27);
      maximumLabel.Name = StringResolver.ResolveString(-1191101321);
      maximumLabel.Size = new Size(55, 13);
      maximumLabel.TabIndex = 7;
      maximumLabel.Text = StringResolver.ResolveString(-1191101331);
      minimumLabel.AutoSize = true;
      minimumLabel.Location = new Point(12, 27);
      minimumLabel.Name = StringResolver.ResolveString(-1191101411);
      minimumLabel.Size = new Size(53, 13);
      minimumLabel.TabIndex = 6;
      minimumLabel.Text = StringResolver.ResolveString(-1191101392);
      maximumUpDown.Location = new Point(145, 43);
      maximumUpDown.Maximum = new decimal(new int[4] { 127, 0, 0, 0 });
      maximumUpDown.Name = StringResolver.ResolveString(-1191101407);
      maximumUpDown.Size = new Size(60, 20);
      maximumUpDown.TabIndex = 5;
      maximumUpDown.TextAlign = HorizontalAlignment.Right;
      maximumUpDown.Value = new decimal(new int[4] { 109, 0, 0, 0 });
      maximumUpDown.ValueChanged += OnMaximumValueChanged;
      base.AutoScaleDimensions = new SizeF(6f, 13f);
      base.AutoScaleMode = AutoScaleMode.Font;
      base.ClientSize = new Size(235, 155);
      base.Controls.Add(rangeGroupBox);
      base.Controls.Add(cancelButton);
      base.Controls.Add(okButton);
      base.Name = StringResolver.ResolveString(-1191101217);
      base.StartPosition = FormStartPosition.CenterParent;
      Text = StringResolver.ResolveString(-1191101236);
      ((ISupportInitialize)minimumUpDown).EndInit();
      rangeGroupBox.ResumeLayout(false);
      rangeGroupBox.PerformLayout();
      ((ISupportInitialize)maximumUpDown).EndInit();
      ResumeLayout(false);
   }
}

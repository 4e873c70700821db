/*
 * Exercises the custom WinForms controls by adding each one to a shown 400×300 form and calling
 * its protected handlers through StandIn.Call, then checking values, raised events, images and
 * selections. xUnit builds a new instance of this class for each test, so every test gets its own
 * form, and Dispose takes the controls down with it. Knobs are dragged vertically and
 * rotationally, a combo is filled from enums, a radio group and a dimmable check box are switched,
 * an image button is pressed, and a list view edit is committed and then closed by a raw header
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

public class ControlTests : IDisposable
{
    /// <summary>
    /// A shown parent gives the controls window handles and a client area to work in.
    /// </summary>
    readonly Form form = new Form { ClientSize = new Size(400, 300) };

    public ControlTests()
    {
        form.Show();
    }

    public void Dispose()
    {
        form.Dispose();
    }

    /// <summary>
    /// A single left click at (x, y) in the control's own coordinates, with no wheel movement.
    /// </summary>
    static MouseEventArgs Mouse(int x, int y)
    {
        return new MouseEventArgs(MouseButtons.Left, 1, x, y, 0);
    }

    [Fact]
    public void AKnobDraggedChangesItsValueWithinItsRangeAndRaisesItsChange()
    {
        KnobControl knob = new KnobControl { Size = new Size(40, 40) };
        form.Controls.Add(knob);
        knob.Maximum = 63;
        knob.Minimum = 0;
        knob.Mode(DragMode.Vertical);
        knob.Value = 10;
        List<string> seen = new List<string>();
        knob.AddValueChanged(sender => seen.Add("changed " + ((KnobControl)sender).Value));
        knob.MouseDown += (s, e) => seen.Add("down");
        knob.MouseUp += (s, e) => seen.Add("up");

        // A vertical drag from y=20 to y=5 is 15 pixels up, and the value is expected to go from
        // 10 to 25, one step per pixel here.
        StandIn.Call(knob, "OnMouseDown", Mouse(20, 20));
        StandIn.Call(knob, "OnMouseMove", Mouse(20, 5));
        Assert.Equal(25, knob.Value);
        // Dragging to y=-500 would pass 63 by far, so the value is expected to stop at the
        // maximum.
        StandIn.Call(knob, "OnMouseMove", Mouse(20, -500));
        StandIn.Call(knob, "OnMouseUp", Mouse(20, -500));

        Assert.Equal(63, knob.Value);
        // The expected order shows one change per move, the MouseUp event before the change raised
        // on release, and a change raised on release even though the value stays at 63.
        Assert.Equal(new[] { "down", "changed 25", "changed 63", "up", "changed 63" }, seen.ToArray());

        // Knobs share their pens: another knob still paints once this one is disposed.
        KnobControl other = new KnobControl { Size = new Size(40, 40) };
        form.Controls.Add(other);
        knob.Dispose();
        // The second knob paints into an off-screen 40×40 bitmap, and the test passes only if
        // OnPaint does not throw.
        using (Bitmap bitmap = new Bitmap(40, 40))
        using (Graphics graphics = Graphics.FromImage(bitmap))
            StandIn.Call(other, "OnPaint", new PaintEventArgs(graphics, other.ClientRectangle));
    }

    [Fact]
    public void ARotatedKnobWithAPositiveMinimumReachesItsMaximumAtTheDialEnd()
    {
        KnobControl knob = new KnobControl { Size = new Size(40, 40) };
        // A 0..100 knob at its top value is the reference for where the dot sits at the end of the
        // dial.
        KnobControl fromZero = new KnobControl { Size = new Size(40, 40), Maximum = 100, Value = 100 };
        form.Controls.Add(knob);
        knob.Maximum = 200;
        knob.Minimum = 100;
        knob.Mode(DragMode.Rotational);

        // With the centre at (20,20), a point down and to the left at (10,30) reads as the start
        // of the dial and gives the minimum 100. A point down and to the right at (30,30) gives
        // the end and the maximum 200.
        StandIn.Call(knob, "OnMouseDown", Mouse(20, 20));
        StandIn.Call(knob, "OnMouseMove", Mouse(10, 30));
        Assert.Equal(100, knob.Value);
        StandIn.Call(knob, "OnMouseMove", Mouse(30, 30));
        Assert.Equal(200, knob.Value);
        // The dots are equal for 200 in 100..200 and for 100 in 0..100, so the dot is placed by
        // the value's share of the range, not by its raw number.
        Assert.Equal(StandIn.Call(fromZero, "GetDot"), StandIn.Call(knob, "GetDot"));
    }

    [Fact]
    public void AComboSelectorFilledFromAnEnumSelectsByValue()
    {
        ComboSelector combo = new ComboSelector();
        form.Controls.Add(combo);
        // Value is assigned before any items exist. After Populate the selection is expected to be
        // item 2, FREERUN, so a value set early is applied once the list is filled.
        combo.Value = 2;
        combo.Populate(ModulationEnums.GetModeValues(), LocalizedResources.GetResourceManager());

        Assert.Equal("FREERUN", combo.SelectedItem.ToString());
        Assert.Equal(typeof(ModulationEnums.EnumModes), combo.GetEnumType());
        // Index 3 reads back as Value 3, so here Value and the item index coincide.
        combo.SelectedIndex = 3;
        Assert.Equal(3, combo.Value);
        // The list had at least four items before this call. A count of 3 afterwards shows that
        // loading another enum replaces the items rather than adding to them.
        combo.LoadEnumItems(typeof(ModulationEnums.EnumRates), LocalizedResources.GetResourceManager());
        Assert.Equal(3, combo.Items.Count);
    }

    [Fact]
    public void AGroupPanelFollowsTheOptionChosen()
    {
        GroupPanel group = new GroupPanel();
        RadioOption first = new RadioOption { Checked = true };
        RadioOption second = new RadioOption { Top = 25 };
        group.Controls.Add(first);
        group.Controls.Add(second);
        form.Controls.Add(group);
        List<object> modeChanges = new List<object>();
        group.AddModeChanged(sender => modeChanges.Add(((GroupPanel)sender).Value));

        // Value is the position of the checked option among the panel's controls: first is 0, and
        // second, added next, is 1.
        Assert.Equal(0, group.Value);
        second.Checked = true;
        // After second is checked, passing first and then second is expected to raise one mode
        // change in total, carrying 1.
        group.SelectByRadio(first);
        group.SelectByRadio(second);
        Assert.Equal(1, group.Value);
        Assert.Equal(new object[] { 1 }, modeChanges.ToArray());
        // Setting Value works the other way and checks the option at that position.
        group.Value = 0;
        Assert.True(first.Checked);
    }

    [Fact]
    public void ADimmableCheckBoxMapsCheckedToItsMaximumAndIgnoresClicksWhileDimmed()
    {
        DimmableCheckBox box = new DimmableCheckBox();
        form.Controls.Add(box);
        box.Checked = true;
        // Checked maps onto the numeric Value: on is Maximum, and 0 is off.
        Assert.Equal(box.Maximum, box.Value);
        box.Value = 0;
        Assert.False(box.Checked);

        // Kept so the test can check that undimming restores the original text colour.
        Color undimmed = box.ForeColor;
        // Undimmed(false) dims the box, and while it is dimmed a click must leave Checked
        // unchanged.
        box.Undimmed(false);
        StandIn.Call(box, "OnClick", EventArgs.Empty);
        Assert.False(box.Checked);
        box.Undimmed(true);
        Assert.Equal(undimmed, box.ForeColor);
        StandIn.Call(box, "OnClick", EventArgs.Empty);
        Assert.True(box.Checked);
    }

    [Fact]
    public void AnImageButtonShowsItsPressedImageWhilePressed()
    {
        Image normal = new Bitmap(4, 4), pressed = new Bitmap(4, 4), hover = new Bitmap(4, 4);
        ImageButton button = new ImageButton { BackgroundImage = normal, PressedImage = pressed, HoverImage = hover, Size = new Size(40, 40) };
        form.Controls.Add(button);

        // Releasing at (100,100), outside the 40×40 button, still restores the normal image.
        // Entering the button then shows the hover image.
        StandIn.Call(button, "OnMouseDown", Mouse(5, 5));
        Assert.Same(pressed, button.BackgroundImage);
        StandIn.Call(button, "OnMouseUp", Mouse(100, 100));
        Assert.Same(normal, button.BackgroundImage);
        StandIn.Call(button, "OnMouseEnter", EventArgs.Empty);
        Assert.Same(hover, button.BackgroundImage);
    }

    [Fact]
    public void TheListViewEditRaisesItsEndEditEventWithTheNewText()
    {
        SubItemListView list = new SubItemListView { View = View.Details, Size = new Size(300, 200) };
        list.Columns.Add("Name", 100);
        list.Columns.Add("Note", 100);
        list.Items.Add("entry").SubItems.Add("C-1");
        TextBox editor = new TextBox();
        form.Controls.Add(list);
        form.Controls.Add(editor);
        List<string> ended = new List<string>();
        // The handler records the typed text and rewrites NewValue. The sub-item ends up holding
        // the rewritten text, so a handler can change what is committed.
        list.AddEditEnd((s, e) => { ended.Add(e.NewValue); e.NewValue = e.NewValue.ToUpperInvariant(); });

        // Column 1 is the Note sub-item, so the editor opens holding its current text, C-1.
        list.BeginEdit(editor, list.Items[0], 1);
        Assert.Equal("C-1", editor.Text);
        editor.Text = "d#2";
        // EndEdit(true) commits the edit: it raises the event, writes the text back and hides the
        // editor.
        list.EndEdit(true);

        Assert.Equal(new[] { "d#2" }, ended.ToArray());
        Assert.Equal("D#2", list.Items[0].SubItems[1].Text);
        Assert.False(editor.Visible);

        // A column dragged in the header (HDN_BEGINDRAG in the system's NMHDR) closes the editor.
        list.BeginEdit(editor, list.Items[0], 1);
        // An NMHDR built by hand: the window handle and the id as two pointer-sized fields, then
        // the 32-bit notification code at offset 2×IntPtr.Size.
        IntPtr header = Marshal.AllocHGlobal(IntPtr.Size * 3);
        Marshal.WriteIntPtr(header, 0, IntPtr.Zero);
        Marshal.WriteIntPtr(header, IntPtr.Size, IntPtr.Zero);
        Marshal.WriteInt32(header, IntPtr.Size * 2, -310);
        // 0x004E is WM_NOTIFY, and the header's address goes in lParam.
        Message notify = Message.Create(list.Handle, 0x004E, IntPtr.Zero, header);
        StandIn.Call(list, "WndProc", notify);
        // The header is freed only after WndProc returns, because it must stay valid for the whole
        // call.
        Marshal.FreeHGlobal(header);
        Assert.False(editor.Visible);
    }
}

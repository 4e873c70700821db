/*
 * Extends a details-view ListView with reorderable columns, so that a point can be mapped to a
 * subitem and a caller-supplied control can edit that subitem in place. Clicks become SubItemClick
 * callbacks by walking the columns in their native display order. BeginEdit places the editor over
 * the cell, and EndEdit writes the result back and detaches the editor. An open edit is cancelled
 * when the list resizes or scrolls, or when a header is dragged or resized; the editor ends the
 * edit on Escape, Enter or focus loss. One edit at a time is tracked, in myEditor, mySelectedItem
 * and mySelectedSubItem.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

public sealed class SubItemListView : ListView
{
    /// <summary>
    /// Managed copy of the header that leads every WM_NOTIFY payload, read to get the notification
    /// code.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct NotifyHeader
    {
        public IntPtr HwndFrom;
        public IntPtr IdFrom;
        public int Code;
    }

    private const int WM_SIZE = 0x0005;
    private const int WM_NOTIFY = 0x004E;
    private const int WM_HSCROLL = 0x0114;
    private const int WM_VSCROLL = 0x0115;
    private const int LVM_GETCOLUMNORDERARRAY = 0x103B;
    private const int HDN_ITEMCHANGINGA = -300;
    private const int HDN_BEGINDRAG = -310;
    private const int HDN_ITEMCHANGINGW = -320;


    private System.ComponentModel.Container components;

    private ItemEventHandler SubItemClickEvent;
    private ItemEventHandler EditBeginEvent;
    private EditEndEventHandler EditEndEvent;
    private bool allowEditing;
    /// <summary>
    /// The open editor and the cell it edits; myEditor is null whenever no edit is open.
    /// </summary>
    private Control myEditor;
    private ListViewItem mySelectedItem;
    private int mySelectedSubItem;


    [DllImport("user32.dll")]
    private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);
    [DllImport("user32.dll", CharSet = CharSet.Ansi)]
    private static extern IntPtr SendMessage(IntPtr hWnd, int wMsg, int wParam, ref int[] lParam);

    public SubItemListView()
    {
        this.SuspendLayout();
        this.DoubleBuffered = true;
        this.InitializeComponent();
        this.FullRowSelect = true;
        this.View = System.Windows.Forms.View.Details;
        this.AllowColumnReorder = true;

        this.ResumeLayout();
    }

    /// <summary>
    /// Lock-free add that retries the combine whenever CompareExchange shows another thread changed
    /// the field first. The Add and Remove methods below use the same loop for their own callbacks.
    /// </summary>
    public void AddSubItemClick(ItemEventHandler e)
    {
        ItemEventHandler current_value = this.SubItemClickEvent;
        ItemEventHandler original_value;
        do
        {
            original_value = current_value;
            ItemEventHandler new_value = (ItemEventHandler)Delegate.Combine(original_value, e);
            current_value = Interlocked.CompareExchange(ref this.SubItemClickEvent, new_value, original_value);
        }
        while (current_value != original_value);
    }

    public void RemoveSubItemClick(ItemEventHandler e)
    {
        ItemEventHandler current_value = this.SubItemClickEvent;
        ItemEventHandler original_value;
        do
        {
            original_value = current_value;
            ItemEventHandler new_value = (ItemEventHandler)Delegate.Remove(original_value, e);
            current_value = Interlocked.CompareExchange(ref this.SubItemClickEvent, new_value, original_value);
        }
        while (current_value != original_value);
    }

    public void AddEditBegin(ItemEventHandler e)
    {
        ItemEventHandler current_value = this.EditBeginEvent;
        ItemEventHandler original_value;
        do
        {
            original_value = current_value;
            ItemEventHandler new_value = (ItemEventHandler)Delegate.Combine(original_value, e);
            current_value = Interlocked.CompareExchange(ref this.EditBeginEvent, new_value, original_value);
        }
        while (current_value != original_value);
    }

    public void RemoveEditBegin(ItemEventHandler e)
    {
        ItemEventHandler current_value = this.EditBeginEvent;
        ItemEventHandler original_value;
        do
        {
            original_value = current_value;
            ItemEventHandler new_value = (ItemEventHandler)Delegate.Remove(original_value, e);
            current_value = Interlocked.CompareExchange(ref this.EditBeginEvent, new_value, original_value);
        }
        while (current_value != original_value);
    }

    public void AddEditEnd(EditEndEventHandler e)
    {
        EditEndEventHandler current_value = this.EditEndEvent;
        EditEndEventHandler original_value;
        do
        {
            original_value = current_value;
            EditEndEventHandler new_value = (EditEndEventHandler)Delegate.Combine(original_value, e);
            current_value = Interlocked.CompareExchange(ref this.EditEndEvent, new_value, original_value);
        }
        while (current_value != original_value);
    }

    public void RemoveEditEnd(EditEndEventHandler e)
    {
        EditEndEventHandler current_value = this.EditEndEvent;
        EditEndEventHandler original_value;
        do
        {
            original_value = current_value;
            EditEndEventHandler new_value = (EditEndEventHandler)Delegate.Remove(original_value, e);
            current_value = Interlocked.CompareExchange(ref this.EditEndEvent, new_value, original_value);
        }
        while (current_value != original_value);
    }

    protected override void Dispose(bool disposing)
    {

        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();

    }

    public bool AllowEditing()
    {
        return this.allowEditing;
    }

    public void AllowEditing(bool value)
    {
        this.allowEditing = value;
    }


    /// <summary>
    /// Asks the native list for the display order of its columns, into unmanaged memory sized for
    /// Columns.Count ints. Entry i is the index of the column shown at position i, so {2,0,1} means
    /// the third column was dragged to the front. Returns null when the call reports failure; the
    /// buffer is freed on both paths.
    /// </summary>
    public int[] GetColumnOrder()
    {
        IntPtr lParam = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * Columns.Count);
        IntPtr res = SubItemListView.SendMessage(this.Handle, SubItemListView.LVM_GETCOLUMNORDERARRAY, new IntPtr(Columns.Count), lParam);
        if (res.ToInt32() == 0)	// Check for error
        {
            Marshal.FreeHGlobal(lParam);
            return null;
        }
        int[] columnOrderArray = new int[Columns.Count];
        // Copy the returned integers from unmanaged memory into the array
        Marshal.Copy(lParam, columnOrderArray, 0, Columns.Count);
        // Release the unmanaged memory
        Marshal.FreeHGlobal(lParam);

        return columnOrderArray;
    }

    //--------------------------------------------------------------------------------
    // Return the SubItem at the given coordinates.
    //--------------------------------------------------------------------------------
    public int GetColumnAt(int x, int y, out ListViewItem item)
    {
        item = this.GetItemAt(x, y);
        if (item != null)
        {
            // Walks the columns in display order from the item's left edge, adding widths until x
            // falls inside one. With widths 100, 50 and 80 and order {2,0,1}, column 2 covers
            // 0..80 from the left edge and column 0 covers 80..180, so x at left + 120 returns 0.
            // Returns -1 when no item is at the point or x lies past the last column.
            int[] colOrder = this.GetColumnOrder();
            Rectangle SubItemRect = item.GetBounds(ItemBoundsPortion.Entire);
            int subItemX = SubItemRect.Left;

            for (int index = 0; index < colOrder.Length; index++)
            {
                ColumnHeader header = this.Columns[colOrder[index]];
                if (x < subItemX + header.Width)
                    return header.Index;
                subItemX = subItemX + header.Width;
            }
        }
        return -1;
    }

    //--------------------------------------------------------------------------------
    // Return the bounds of the specified SubItem.
    //--------------------------------------------------------------------------------
    public Rectangle GetSubItemBounds(ListViewItem item, int subItem)
    {
        int[] order = this.GetColumnOrder();
        Rectangle subItemRect = Rectangle.Empty;
        // subItem is checked against the column count before item is checked for null.
        if (subItem >= order.Length)
            throw new IndexOutOfRangeException("SubItem " + subItem + " out of range");
        if (item == null)
            throw new ArgumentNullException("item");

        Rectangle lviBounds = item.GetBounds(ItemBoundsPortion.Entire);
        int subItemX = lviBounds.Left;
        ColumnHeader col;
        int i;

        // Sums the widths of the columns shown before subItem and stops at it, so the rectangle
        // takes that column's width and the item row's top and height.
        for (i = 0; i < order.Length; i++)
        {
            col = this.Columns[order[i]];
            if (col.Index == subItem)
                break;
            subItemX += col.Width;
        }

        subItemRect = new Rectangle(subItemX, lviBounds.Top, this.Columns[order[i]].Width, lviBounds.Height);

        return subItemRect;
    }


    /// <summary>
    /// Cancels any open edit before the list handles a resize, a scroll, or a header drag or
    /// resize, since each of these moves the cell away from the editor; EndEdit returns at once
    /// when nothing is being edited.
    /// </summary>
    protected override void WndProc(ref Message msg)
    {
        switch (msg.Msg)
        {
            case WM_SIZE:
            case WM_HSCROLL:
            case WM_VSCROLL:
                EndEdit(false);
                break;

            case WM_NOTIFY:
                // Every WM_NOTIFY is read as a header, and only the three header codes matter
                // here.
                NotifyHeader nmhdr = (NotifyHeader)Marshal.PtrToStructure(msg.LParam, typeof(NotifyHeader));
                if (nmhdr.Code == HDN_BEGINDRAG || nmhdr.Code == HDN_ITEMCHANGINGA || nmhdr.Code == HDN_ITEMCHANGINGW)
                    EndEdit(false);
                break;
        }
        base.WndProc(ref msg);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);
        // A single click reports the subitem only while editing is off; while editing is on,
        // OnDoubleClick reports it instead.
        if (AllowEditing()) return;

        this.ItemEditorLocating(new Point(e.X, e.Y));
    }

    protected override void OnDoubleClick(EventArgs e)
    {
        base.OnDoubleClick(e);
        if (!AllowEditing()) return;
        // Double-click arguments carry no coordinates, so the cursor's screen position is
        // converted to client coordinates.
        Point p = this.PointToClient(Cursor.Position);
        this.ItemEditorLocating(p);
    }

    /// <summary>
    /// Raises SubItemClick only when the point hits a column of an item; starting an edit is left
    /// to the handlers, which can call BeginEdit.
    /// </summary>
    private void ItemEditorLocating(Point point)
    {
        ListViewItem itemToLocateEditorOn;
        int subItem = this.GetColumnAt(point.X, point.Y, out itemToLocateEditorOn);
        if (subItem >= 0)
            this.OnSubItemClick(new ListMouseEventArgs(itemToLocateEditorOn, subItem));
    }

    protected void OnEditBegin(ListMouseEventArgs e)
    {
        if (EditBeginEvent != null)
            this.EditBeginEvent(this, e);
    }

    protected void OnEditEnd(EditEndEventArgs e)
    {
        if (EditEndEvent != null)
            this.EditEndEvent(this, e);
    }

    protected void OnSubItemClick(ListMouseEventArgs e)
    {
        if (SubItemClickEvent != null)
            this.SubItemClickEvent(this, e);
    }

    /// <summary>
    /// Raises EditBegin, fits the editor over the subitem's cell and records the cell. Both the
    /// list's parent and the editor's parent must exist, because the cell is moved into the editor
    /// parent's coordinates through their screen origins. When both share the list's parent, that
    /// shift is zero and the cell moves only by the list's Left and Top.
    /// </summary>
    public void BeginEdit(Control editor, ListViewItem item, int subItem)
    {
        this.OnEditBegin(new ListMouseEventArgs(item, subItem));

        Rectangle rect = this.GetSubItemBounds(item, subItem);

        // Adjust for horizontal scrolling
        if (rect.X < 0)
        {
            rect.Width += rect.X;
            rect.X = 0;
        }
        // Adjust for incomplete columns
        if (rect.X + rect.Width > this.Width)
            rect.Width = this.Width - rect.Left;

        // Adjust for form-client location instead of listview-client
        rect.Offset(this.Left, this.Top);

        Point formOrigin = new Point(0, 0);
        Point formOriginOnScreen = this.Parent.PointToScreen(formOrigin);
        Point editorParentOriginOnScreen = editor.Parent.PointToScreen(formOrigin);

        rect.Offset(formOriginOnScreen.X - editorParentOriginOnScreen.X, formOriginOnScreen.Y - editorParentOriginOnScreen.Y);
        editor.Bounds = rect;
        editor.Text = item.SubItems[subItem].Text;

        editor.Visible = true;
        editor.BringToFront();
        editor.Focus();

        // EndEdit removes these handlers, which stops the editor from reporting back.
        myEditor = editor;
        myEditor.Leave += new EventHandler(Editor_Leave);
        myEditor.KeyPress += new KeyPressEventHandler(Editor_KeyPress);

        mySelectedItem = item;
        mySelectedSubItem = subItem;
    }

    private void Editor_Leave(object sender, EventArgs e)
    {
        EndEdit(true);
    }

    /// <summary>
    /// Escape cancels and Enter accepts; other keys go to the editor unchanged.
    /// </summary>
    private void Editor_KeyPress(object sender, KeyPressEventArgs e)
    {
        switch (e.KeyChar)
        {
            case '\u001B':
                EndEdit(false);
                break;
            case '\r':
                EndEdit(true);
                break;
        }
    }

    /// <summary>
    /// Builds the end arguments from the editor's text when accepting, or from the cell's current
    /// text when cancelling, plus a cancel flag. Whatever NewValue holds after the EditEnd handlers
    /// run is written back into the cell.
    /// </summary>
    public void EndEdit(bool acceptchanges)
    {
        if (myEditor == null) return;

        EditEndEventArgs e = new EditEndEventArgs(this.mySelectedItem, this.mySelectedSubItem, acceptchanges ? myEditor.Text : this.mySelectedItem.SubItems[this.mySelectedSubItem].Text, !acceptchanges);

        this.OnEditEnd(e);

        this.mySelectedItem.SubItems[this.mySelectedSubItem].Text = e.NewValue;

        // The handlers are unhooked before the editor is hidden, so any focus loss that hiding
        // causes does not call EndEdit again.
        myEditor.Leave -= new EventHandler(Editor_Leave);
        myEditor.KeyPress -= new KeyPressEventHandler(Editor_KeyPress);
        myEditor.Visible = false;
        // Clearing this state makes later EndEdit calls, such as those from WndProc, return at
        // once.
        myEditor = null;
        this.mySelectedItem = null;
        this.mySelectedSubItem = -1;
    }
}

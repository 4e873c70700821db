using System;
using System.Windows.Forms;

public delegate void ItemEventHandler(object sender, ListMouseEventArgs e);

public delegate void EditEndEventHandler(object sender, EditEndEventArgs e);

/// <summary>
/// A click on one sub-item of a list item.
/// </summary>
public class ListMouseEventArgs : EventArgs
{
    private readonly ListViewItem item;
    private readonly int subItem;

    public ListMouseEventArgs(ListViewItem item, int subItem)
    {
        this.item = item;
        this.subItem = subItem;
    }

    public ListViewItem GetItem()
    {
        return item;
    }

    public int GetSubItem()
    {
        return subItem;
    }
}

/// <summary>
/// The end of an edit of one sub-item; handlers may change the new text.
/// </summary>
public class EditEndEventArgs : EventArgs
{
    public EditEndEventArgs(ListViewItem item, int subItem, string newValue, bool cancelled)
    {
        Item = item;
        SubItem = subItem;
        NewValue = newValue;
        Cancelled = cancelled;
    }

    public ListViewItem Item { get; private set; }

    public int SubItem { get; private set; }

    public string NewValue { get; set; }

    public bool Cancelled { get; private set; }
}

// Stand-in for the XGrid control of torneTec.Visualization.PropertyGrid (not available): a plain WinForms PropertyGrid
// that implements IXGrid2, shows an object's custom context menu items (ISupportsCustomContextMenu) for the selected
// property, and shows the selected objects anew when they report INotifyObjectChanged.ObjectChanged.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using torneTec.Visualization.PropertyGrid.ContextMenu;

namespace torneTec.Visualization.PropertyGrid;

public class XGrid : System.Windows.Forms.PropertyGrid, IXGrid2
{
    private object[] watched = new object[0];

    public XGrid()
    {
        ContextMenuStrip = new ContextMenuStrip();
        ContextMenuStrip.Opening += OnContextMenuOpening;
    }

    /// <summary>The context menu items the owner of <paramref name="item"/> offers for it (null: none).</summary>
    public ICustomContextMenuItems GetContextMenuItems(GridItem item)
    {
        if (item?.PropertyDescriptor == null) return null;
        object owner = SelectedObject;
        for (var p = item.Parent; p != null; p = p.Parent)
            if (p.GridItemType == GridItemType.Property) { owner = p.Value; break; }
        return (owner as ISupportsCustomContextMenu)?.GetContextMenuItems(item.PropertyDescriptor.Name);
    }

    private void OnContextMenuOpening(object sender, CancelEventArgs e)
    {
        var menu = ContextMenuStrip;
        menu.Items.Clear();
        foreach (var item in GetContextMenuItems(SelectedGridItem) ?? Enumerable.Empty<CustomContextMenuItem>())
        {
            var menuItem = new ToolStripMenuItem(item.Text, item.Image) { Enabled = item.Enabled };
            menuItem.Click += (s, a) => item.PerformAction();
            menu.Items.Add(menuItem);
            if (item.SeperatorAfter) menu.Items.Add(new ToolStripSeparator());
        }
        e.Cancel = menu.Items.Count == 0;
    }

    protected override void OnSelectedObjectsChanged(EventArgs e)
    {
        foreach (var o in watched.OfType<INotifyObjectChanged>()) o.ObjectChanged -= OnObjectChanged;
        watched = SelectedObjects ?? new object[0];
        foreach (var o in watched.OfType<INotifyObjectChanged>()) o.ObjectChanged += OnObjectChanged;
        base.OnSelectedObjectsChanged(e);
    }

    private void OnObjectChanged(object sender, EventArgs e)
    {
        if (InvokeRequired) BeginInvoke(new Action(Refresh)); else Refresh();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing) foreach (var o in watched.OfType<INotifyObjectChanged>()) o.ObjectChanged -= OnObjectChanged;
        base.Dispose(disposing);
    }
}

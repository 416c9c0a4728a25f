// Stand-in for torneTec.Visualization.PropertyGrid.ContextMenu (the XGrid library, not available): the context menu
// items an object offers for one of its properties.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace torneTec.Visualization.PropertyGrid.ContextMenu;

public interface ICustomContextMenuItems : IEnumerable<CustomContextMenuItem> { }

/// <summary>An object that offers context menu items for its properties (null: none).</summary>
public interface ISupportsCustomContextMenu
{
    ICustomContextMenuItems GetContextMenuItems(string propertyName);
}

public class CustomContextMenuItems : List<CustomContextMenuItem>, ICustomContextMenuItems { }

public class CustomContextMenuItem
{
    public string Text { get; set; }
    public Image Image { get; set; }
    public bool Enabled { get; set; } = true;
    public bool SeperatorAfter { get; set; }

    public event EventHandler ActionPerformed;

    /// <summary>Runs the item's action (the grid calls it when the item is clicked).</summary>
    public void PerformAction() => ActionPerformed?.Invoke(this, EventArgs.Empty);
}

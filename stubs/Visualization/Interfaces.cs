// Stand-in for torneTec.Visualization.PropertyGrid (the XGrid library, not available): the grid's interfaces,
// the object-changed notification, and the collection / owner-drawn cell bases.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace torneTec.Visualization.PropertyGrid;

/// <summary>The property grid; registered as a service under this interface's GUID.</summary>
[Guid("bcfabbbe-1a71-4984-bf09-3ac843f20928")]
public interface IXGrid
{
    void BringToFront();
}

public interface IXGrid2 : IXGrid
{
    object[] SelectedObjects { get; set; }
}

public delegate void ObjectChangedEventHandler(object sender, EventArgs e);

/// <summary>Raised when an object changed so that the grid must show it anew.</summary>
public interface INotifyObjectChanged
{
    event ObjectChangedEventHandler ObjectChanged;
}

/// <summary>A list the grid shows item by item.</summary>
public interface IPropertyGridBaseList
{
    object Item(int index);
}

/// <summary>An object that allows only some values of an enum property (see RestrictedEnumUITypeEditor).</summary>
public interface IRestrictEnumeration
{
    bool IsValidEnumValue(string PropertyName, Type EnumType, object EnumValue);
}

/// <summary>Describes how a collection property is shown as a table.</summary>
public class CollectionDescriptor
{
    public CollectionDescriptor(object instance) => Instance = instance;

    /// <summary>The collection.</summary>
    public object Instance { get; }

    public virtual bool IsAddingSupported => false;

    /// <summary>Adds a new element; only called when <see cref="IsAddingSupported"/>.</summary>
    public virtual void Add() { }

    /// <summary>Column width of an item property: its TableCellDefaultWidth, else 100.</summary>
    public virtual int GetColumnWidth(string propertyName)
    {
        var itemType = Instance?.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IEnumerable<>))?.GetGenericArguments()[0];
        var prop = itemType == null ? null : TypeDescriptor.GetProperties(itemType)[propertyName];
        return (prop?.Attributes[typeof(TableCellDefaultWidthAttribute)] as TableCellDefaultWidthAttribute)?.Width ?? 100;
    }
}

/// <summary>A grid cell.</summary>
public class Cell
{
    public Rectangle Bounds { get; set; }
}

/// <summary>The property shown in a cell.</summary>
public class PropertyHolder
{
    public object Value { get; set; }
}

/// <summary>Base of owner-drawn cell contents (see OwnerDrawCellAttribute).</summary>
public abstract class GridCellContentBase
{
    public Cell Cell { get; set; } = new();
    public PropertyHolder PropertyHolder { get; set; } = new();
    public abstract void Draw(PaintEventArgs e);
}

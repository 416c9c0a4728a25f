// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// the shared base classes of the data objects.
// Hierarchy: Element -> PropertyReferenceContainer (helper "datanet"; must derive from Element and carry [DataContract])
//            -> UniqueID -> NamedElement -> DetailedElement -> OwnedElement -> PlaceableItem / AppendableItem;
//            PropertyReferenceContainer -> Point -> Position / MapPoint -> RoadMapPoint; NamedElement -> Map<T>.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>Root of all data objects: raises PropertyChanged.</summary>
[DataContract]
public abstract class Element : INotifyPropertyChanged
{
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

    /// <summary>Stores the value and raises PropertyChanged if it changed.</summary>
    protected bool SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        OnPropertyChanged(propertyName);
        return true;
    }
}

/// <summary>An element with a unique integer ID (new IDs count up).</summary>
[DataContract]
public abstract class UniqueID : PropertyReferenceContainer, IUniqueID
{
    private static int lastId;
    [DataMember] private int id = Interlocked.Increment(ref lastId);

    public int ID { get => id; set => SetProperty(ref id, value); }

    /// <summary>Gives the element a fresh ID (e.g. after paste).</summary>
    public void NewID() => ID = Interlocked.Increment(ref lastId);
}

[DataContract]
public abstract class NamedElement : UniqueID, INamedElement
{
    [DataMember] private string name = string.Empty;
    public virtual string Name { get => name; set => SetProperty(ref name, value ?? string.Empty); }
}

[DataContract]
public abstract class DetailedElement : NamedElement
{
    [DataMember] private string author = Environment.UserName;
    [DataMember] private string description = string.Empty;
    [DataMember] private DateTime creationDate = DateTime.Now;

    public string Author { get => author; set => SetProperty(ref author, value); }
    public string Description { get => description; set => SetProperty(ref description, value); }
    public DateTime CreationDate => creationDate;
}

/// <summary>An element that belongs to another (road, junction, lane section...). The owner is not serialized; owners set it again.</summary>
[DataContract]
public abstract class OwnedElement : DetailedElement
{
    private object owner;
    public object Owner { get => owner; set => SetProperty(ref owner, value); }

    /// <summary>The kind of element, by default the class name.</summary>
    public virtual object Type => GetType().Name;
}

/// <summary>An owned element placed at x/y.</summary>
[DataContract]
public abstract class PlaceableItem : OwnedElement
{
    [DataMember] private double x;
    [DataMember] private double y;
    public virtual double X { get => x; set => SetProperty(ref x, value); }
    public virtual double Y { get => y; set => SetProperty(ref y, value); }

    // JunctionObject, JunctionPositionMarker: X/Y absolute, kept as (rx, ry) relative to the junction reference point
    protected (double X, double Y) Absolute(double rx, double ry) => (Owner as Junction)?.ToAbsolute(rx, ry) ?? (rx, ry);

    protected void SetAbsolute(double x, double y, ref double rx, ref double ry)
    {
        (x, y) = (Owner as Junction)?.ToRelative(x, y) ?? (x, y);
        SetProperty(ref rx, x, "RelativeX");
        SetProperty(ref ry, y, "RelativeY");
        ReferenceMoved();
    }

    internal virtual void ReferenceMoved() { OnPropertyChanged(nameof(X)); OnPropertyChanged(nameof(Y)); }
}

/// <summary>An item of a chain (segments, lane sections): its index and start S follow from the items before it.</summary>
[DataContract]
public abstract class AppendableItem : OwnedElement
{
    [DataMember] private double length;
    private int index;
    private double s;

    public virtual double Length { get => length; set => SetProperty(ref length, value); }
    public int Index { get => index; internal set => SetProperty(ref index, value); }
    public double S { get => s; internal set => SetProperty(ref s, value); }
}

/// <summary>The ordered chain of appendable items; keeps Index and S of the items up to date.</summary>
[DataContract]
public class AppendableItemHandler<T> : INotifyCollectionChanged, INotifyPropertyChanged, IEnumerable<T> where T : AppendableItem
{
    [DataMember] private List<T> items = new();
    private object owner;

    public AppendableItemHandler(object owner) { this.owner = owner; }

    [field: NonSerialized] public event NotifyCollectionChangedEventHandler CollectionChanged;
    [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

    public object Owner
    {
        get => owner;
        set { owner = value; foreach (var item in items) item.Owner = value; }
    }

    public int Count => items.Count;
    public T this[int index] => items[index];
    /// <summary>Total length of all items.</summary>
    public double Length { get { double l = 0; foreach (var i in items) l += i.Length; return l; } }

    public bool Insert(int index, T item)
    {
        if (item == null || index < 0 || index > items.Count || items.Contains(item)) return false;
        items.Insert(index, item);
        Attach(item);
        Update();
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        return true;
    }

    public bool Add(T item) => Insert(items.Count, item);

    /// <summary>Removes the item at the index; returns it, or null if there is none (a road keeps its last lane section).</summary>
    public T Remove(int index)
    {
        if (index < 0 || index >= items.Count || (items.Count == 1 && items[0] is LaneSection)) return null;
        var item = items[index];
        items.RemoveAt(index);
        item.PropertyChanged -= Item_PropertyChanged;
        Update();
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        return item;
    }

    /// <summary>The item that covers the given s, or null.</summary>
    public T GetItemAt(double s)
    {
        foreach (var item in items)
            if (s >= item.S && s <= item.S + item.Length) return item;
        return null;
    }

    public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private void Attach(T item)
    {
        if (owner != null) item.Owner = owner;
        item.PropertyChanged -= Item_PropertyChanged;
        item.PropertyChanged += Item_PropertyChanged;
    }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(AppendableItem.Length)) Update();
    }

    private void Update()
    {
        double s = 0;
        for (int i = 0; i < items.Count; i++)
        {
            items[i].Index = i;
            items[i].S = s;
            s += items[i].Length;
        }
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Length)));
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        items ??= new List<T>();
        foreach (var item in items) Attach(item);
        Update();
    }
}

/// <summary>The surface condition of a road network element.</summary>
[DataContract]
public class Surface : PropertyReferenceContainer
{
    [DataMember] private double friction = 1.0;
    [DataMember] private SurfaceConditionTypes tireParameter;

    public double Friction { get => friction; set => SetProperty(ref friction, value); }
    public SurfaceConditionTypes TireParameter { get => tireParameter; set => SetProperty(ref tireParameter, value); }
}

// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// surface maps (friction, height, sine bumps, trapezoid bumps, texture, tire) and the handler that keeps them.
// T is the map point type: RoadMapPoint for roads, JunctionMapPoint for junctions (both derive from MapPoint).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Reflection;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>Kinds of surface maps (road names and the shorter junction names are the same values).</summary>
public enum MapTypes
{
    FrictionMap, HeightMap, HeightSineMap, TextureMap, TireMap, TrapezoidHeightMap,
    Friction = FrictionMap, Height = HeightMap, HeightSine = HeightSineMap, Texture = TextureMap, Textures = TextureMap,
    Tire = TireMap, TrapezoidHeight = TrapezoidHeightMap,
}

/// <summary>Places the start points of maps kept relative to their owner (a junction) in absolute coordinates and back.</summary>
internal interface IMapPlacement
{
    void ToAbsolute(MapPoint relative, MapPoint absolute);
    void ToRelative(MapPoint absolute, MapPoint relative);
}

/// <summary>A rectangular surface map that starts at StartPoint and spans Length (along s / x) and Width (across, centred).</summary>
[DataContract]
[KnownType(nameof(GetKnownTypes))]
public abstract class Map<T> : NamedElement, IMap<T> where T : MapPoint, new()
{
    [DataMember] private T startPoint = new();
    [DataMember] private double length = 10;
    [DataMember] private double width = 4;
    private T absoluteStartPoint;
    private IMapPlacement placement;
    private bool syncing;

    protected Map()
    {
        startPoint.MapType = GetType();
        startPoint.PropertyChanged += StartPoint_PropertyChanged;
    }

    public abstract MapTypes Type { get; }

    public T StartPoint
    {
        get => startPoint;
        set
        {
            if (value == null || value == startPoint) return;
            startPoint.PropertyChanged -= StartPoint_PropertyChanged;
            startPoint = value;
            startPoint.PropertyChanged += StartPoint_PropertyChanged;
            UpdateAbsoluteStartPoint();
            OnPropertyChanged();
            OnBorderChanged();
        }
    }

    /// <summary>The start point in absolute coordinates (a map keeps its start point in the coordinates of its owner:
    /// s/d on a road, the same point; relative to the reference point in a junction, a point kept in step both ways).</summary>
    public T AbsoluteStartPoint
    {
        get
        {
            if (placement == null) return startPoint;
            if (absoluteStartPoint == null)
            {
                absoluteStartPoint = new T { MapType = GetType() };
                absoluteStartPoint.PropertyChanged += AbsoluteStartPoint_PropertyChanged;
                UpdateAbsoluteStartPoint();
            }
            return absoluteStartPoint;
        }
    }

    /// <summary>Set by the map handler of an owner that keeps its maps relative to itself.</summary>
    internal IMapPlacement Placement { get => placement; set { placement = value; UpdateAbsoluteStartPoint(); } }

    /// <summary>Recomputes the absolute start point (after the start point or the owner moved).</summary>
    internal void UpdateAbsoluteStartPoint()
    {
        if (syncing || placement == null || absoluteStartPoint == null) return;
        syncing = true;
        try { placement.ToAbsolute(startPoint, absoluteStartPoint); }
        finally { syncing = false; }
    }

    private void AbsoluteStartPoint_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (syncing || placement == null) return;
        syncing = true;
        try { placement.ToRelative(absoluteStartPoint, startPoint); }
        finally { syncing = false; }
    }

    public virtual double Length { get => length; set => SetProperty(ref length, value); }

    public virtual double Width
    {
        get => width;
        set { if (SetProperty(ref width, value)) OnBorderChanged(); }
    }

    public double DistanceToLeft => Width / 2;
    public double DistanceToRight => Width / 2;
    public T StartPointLeft => new() { X = startPoint.X, Y = startPoint.Y + DistanceToLeft };
    public T StartPointRight => new() { X = startPoint.X, Y = startPoint.Y - DistanceToRight };

    /// <summary>A copy of this map of the same kind over the other point type (e.g. road map to junction map).</summary>
    public Map<TOther> Convert<TOther>() where TOther : MapPoint, new()
    {
        var target = (Map<TOther>)Activator.CreateInstance(GetType().GetGenericTypeDefinition().MakeGenericType(typeof(TOther)), true);
        CopyFields(GetType(), this, target);
        target.NewID();
        target.StartPoint = new TOther { X = startPoint.X, Y = startPoint.Y, MapType = target.GetType() };
        return target;
    }

    // copies the data members (same names along the generic hierarchy) onto the converted map
    private static void CopyFields(Type sourceType, object source, object target)
    {
        for (Type s = sourceType, t = target.GetType(); s != null && t != null && s != typeof(object); s = s.BaseType, t = t.BaseType)
            foreach (var f in s.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                if (f.GetCustomAttribute<DataMemberAttribute>() == null || f.Name == nameof(startPoint)) continue;
                var tf = t.GetField(f.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (tf == null || !tf.FieldType.IsAssignableFrom(f.FieldType)) continue;
                var value = f.GetValue(source);
                tf.SetValue(target, value is Array a ? a.Clone() : value is ICloneable c && value is not string ? c.Clone() : value);
            }
    }

    private void StartPoint_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        UpdateAbsoluteStartPoint();
        OnPropertyChanged(nameof(StartPoint));
        OnBorderChanged();
    }

    private void OnBorderChanged()
    {
        OnPropertyChanged(nameof(StartPointLeft));
        OnPropertyChanged(nameof(StartPointRight));
    }

    [OnDeserialized]
    private void OnMapDeserialized(StreamingContext context)
    {
        startPoint ??= new T();
        startPoint.MapType = GetType();
        startPoint.PropertyChanged += StartPoint_PropertyChanged;
    }

    private static Type[] GetKnownTypes() => new[]
    {
        typeof(FrictionMap<T>), typeof(HeightMap<T>), typeof(HeightSineMap<T>), typeof(TrapezoidHeightMap<T>),
        typeof(TextureMap<T>), typeof(TireMap<T>), typeof(T),
    };
}

/// <summary>A map that covers a region with one setting (sine bumps, texture, tire parameter).</summary>
[DataContract]
public abstract class RegionMap<T> : Map<T> where T : MapPoint, new() { }

[DataContract]
public class HeightSineMap<T> : RegionMap<T> where T : MapPoint, new()
{
    [DataMember] private double distance = 1;
    [DataMember] private double height = 0.1;
    [DataMember] private int profileCount = 1;
    [DataMember] private double profileLength = 1;

    public override MapTypes Type => MapTypes.HeightSineMap;

    /// <summary>Gap between two bumps.</summary>
    public double Distance { get => distance; set { if (SetProperty(ref distance, value)) OnProfilesChanged(); } }
    /// <summary>Height of a bump.</summary>
    public double Height { get => height; set { if (SetProperty(ref height, value)) OnProfilesChanged(); } }
    /// <summary>Length of one bump.</summary>
    public double ProfileLength { get => profileLength; set { if (SetProperty(ref profileLength, value)) OnProfilesChanged(); } }
    /// <summary>Number of bumps (at most MaxProfileCount).</summary>
    public int ProfileCount { get => profileCount; set => SetProperty(ref profileCount, Math.Max(0, Math.Min(value, MaxProfileCount))); }
    /// <summary>How many bumps fit into the length of the map.</summary>
    public int MaxProfileCount => (int)Math.Floor((Length + Distance) / (ProfileLength + Distance) + 1e-9);

    public override double Length { get => base.Length; set { base.Length = value; OnProfilesChanged(); } }

    protected virtual void OnProfilesChanged()
    {
        OnPropertyChanged(nameof(MaxProfileCount));
        if (profileCount > MaxProfileCount) ProfileCount = MaxProfileCount;
    }
}

[DataContract]
public class TrapezoidHeightMap<T> : HeightSineMap<T> where T : MapPoint, new()
{
    [DataMember] private double angle = 45;

    public override MapTypes Type => MapTypes.TrapezoidHeightMap;

    /// <summary>Ramp angle of a bump in degrees.</summary>
    public double Angle { get => angle; set { if (SetProperty(ref angle, Math.Max(0, Math.Min(90, value)))) OnProfilesChanged(); } }

    /// <summary>The height the ramps reach within half the bump length (at most Height).</summary>
    public double HeightReached => Math.Min(Math.Abs(Height), Math.Tan(Angle / Geo.Deg) * ProfileLength / 2) * Math.Sign(Height);

    protected override void OnProfilesChanged()
    {
        base.OnProfilesChanged();
        OnPropertyChanged(nameof(HeightReached));
    }
}

[DataContract]
public class TextureMap<T> : RegionMap<T> where T : MapPoint, new()
{
    [DataMember] private TextureType texture = TextureType.ROAD_SURFACE;
    [DataMember] private TextureMapOrientationTypes orientation;

    public override MapTypes Type => MapTypes.TextureMap;
    public TextureType Texture { get => texture; set => SetProperty(ref texture, value); }
    public TextureMapOrientationTypes Orientation { get => orientation; set => SetProperty(ref orientation, value); }
}

[DataContract]
public class TireMap<T> : RegionMap<T> where T : MapPoint, new()
{
    [DataMember] private SurfaceConditionTypes tireparameter;

    public override MapTypes Type => MapTypes.TireMap;
    public SurfaceConditionTypes Tireparameter { get => tireparameter; set => SetProperty(ref tireparameter, value); }
}

/// <summary>Keeps the surface maps of a road or junction, keyed by their start point and type.</summary>
[DataContract]
public class MapHandler<T> : INotifyCollectionChanged, IEnumerable<Map<T>> where T : MapPoint, new()
{
    public delegate void EditTableMapRequest(TableMap<T> map);

    [DataMember] private List<Map<T>> maps = new();
    private IMapPlacement placement;

    [field: NonSerialized] public event NotifyCollectionChangedEventHandler CollectionChanged;
    /// <summary>Raised when the user asks to edit the table of one of the table maps.</summary>
    [field: NonSerialized] public event EditTableMapRequest EditTableMapRequestHandler;


    /// <summary>How the owner places the maps' start points (null: they are absolute already).</summary>
    internal IMapPlacement Placement
    {
        get => placement;
        set { placement = value; foreach (var map in maps) map.Placement = value; }
    }

    /// <summary>The owner moved: the absolute start points follow.</summary>
    internal void UpdatePlacement()
    {
        foreach (var map in maps) map.UpdateAbsoluteStartPoint();
    }

    /// <summary>Adds the map starting at the point; false if a map of that type already starts there.</summary>
    public bool Insert(T point, Map<T> map)
    {
        if (map == null || maps.Contains(map)) return false;
        if (point != null)
        {
            point.MapType ??= map.GetType();
            if (Find(point) != null) return false;
            map.StartPoint = point;
        }
        point = map.StartPoint;
        point.MapType = map.GetType();
        maps.Add(map);
        map.Placement = placement;
        Attach(map);
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, map, maps.Count - 1));
        return true;
    }

    /// <summary>Removes the map that starts at the point; returns it, or null.</summary>
    public Map<T> Remove(T point)
    {
        var map = Find(point);
        if (map == null) return null;
        int index = maps.IndexOf(map);
        maps.RemoveAt(index);
        map.Placement = null;
        if (map is TableMap<T> table) table.EditRequested -= OnEditRequested;
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, map, index));
        return map;
    }

    public Map<T> Find(T point)
    {
        foreach (var map in maps)
            if ((point.MapType == null || point.MapType == map.GetType()) && map.StartPoint.SamePlace(point)) return map;
        return null;
    }

    public IEnumerator<Map<T>> GetEnumerator() => maps.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    private void Attach(Map<T> map)
    {
        if (map is TableMap<T> table)
        {
            table.EditRequested -= OnEditRequested;
            table.EditRequested += OnEditRequested;
        }
    }

    private void OnEditRequested(TableMap<T> map) => EditTableMapRequestHandler?.Invoke(map);

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        maps ??= new List<Map<T>>();
        foreach (var map in maps) Attach(map);
    }
}

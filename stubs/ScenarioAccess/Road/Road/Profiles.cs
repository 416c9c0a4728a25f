// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// the height profile and the lateral slope profile of a road: points keyed and kept sorted by s.
// MAT files are read and written here in a plain text form: one "s value" pair per line.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>A profile point at s; changing S moves it within its handler.</summary>
[DataContract]
public abstract class SPoint : PropertyReferenceContainer
{
    [DataMember] private double s;
    internal ISHandler Handler;

    public double S
    {
        get => s;
        set { if (Handler == null) SetProperty(ref s, value); else Handler.ChangeKey(s, value); }
    }
    internal void SetS(double value) => SetProperty(ref s, value, nameof(S));
    protected override PropertyReferenceContainer Container => Handler?.Owner;
    /// <summary>The profile value (height or slope angle).</summary>
    internal abstract double Value { get; set; }
}

internal interface ISHandler { bool ChangeKey(double oldKey, double newKey); PropertyReferenceContainer Owner { get; } }

/// <summary>Profile points sorted by s; raises CollectionChanged (Add, Remove, Move).</summary>
[DataContract]
public abstract class SHandler<T> : IEnumerable<T>, INotifyCollectionChanged, ISHandler where T : SPoint, new()
{
    [DataMember] protected List<T> Items = new();

    [field: NonSerialized] public event NotifyCollectionChangedEventHandler CollectionChanged;

    /// <summary>The road of the profile (not serialized; the road sets it again).</summary>
    public PropertyReferenceContainer Owner { get; internal set; }
    public int Count => Items.Count;
    public T GetItemByIndex(int index) => index >= 0 && index < Items.Count ? Items[index] : null;

    /// <summary>Adds the point at s (an existing point at s is replaced).</summary>
    public void Insert(double s, T item)
    {
        if (item == null) return;
        Remove(s);
        item.SetS(s);
        item.Handler = this;
        int i = Items.FindIndex(p => p.S > s);
        if (i < 0) i = Items.Count;
        Items.Insert(i, item);
        Raise(NotifyCollectionChangedAction.Add, item, i);
    }

    public void Remove(double s)
    {
        int i = Items.FindIndex(p => p.S == s);
        if (i < 0) return;
        var item = Items[i];
        Items.RemoveAt(i);
        item.Handler = null;
        Raise(NotifyCollectionChangedAction.Remove, item, i);
    }

    /// <summary>Moves the point at oldKey to newKey; false if there is none or newKey is taken.</summary>
    public bool ChangeKey(double oldKey, double newKey)
    {
        int i = Items.FindIndex(p => p.S == oldKey);
        if (i < 0 || (oldKey != newKey && Items.Any(p => p.S == newKey))) return false;
        var item = Items[i];
        Items.RemoveAt(i);
        item.SetS(newKey);
        int j = Items.FindIndex(p => p.S > newKey);
        if (j < 0) j = Items.Count;
        Items.Insert(j, item);
        if (i != j) CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, j, i));
        return true;
    }

    /// <summary>The value at s, interpolated between the neighbouring points.</summary>
    public double ValueAt(double s, InterpolationTypes type = InterpolationTypes.Linear)
    {
        if (Items.Count == 0) return 0;
        int i = Items.FindIndex(p => p.S > s);
        if (i == 0) return Items[0].Value;
        if (i < 0) return Items[Items.Count - 1].Value;
        T p0 = Items[i - 1], p1 = Items[i];
        double t = (s - p0.S) / (p1.S - p0.S);
        if (type != InterpolationTypes.Linear) t = t * t * (3 - 2 * t);
        return p0.Value + (p1.Value - p0.Value) * t;
    }

    /// <summary>A new point at s with the interpolated value (not inserted).</summary>
    public T GenerateValueItem(double s, InterpolationTypes type) { var p = new T(); p.SetS(s); p.Value = ValueAt(s, type); return p; }
    public void InsertValueItem(double s, InterpolationTypes type) => Insert(s, GenerateValueItem(s, type));

    /// <summary>Removes the inner points that linear interpolation of their neighbours reproduces within the tolerance.</summary>
    public void ReduceNumberOfPoints(double tolerance)
    {
        for (int i = 1; i < Items.Count - 1;)
        {
            T a = Items[i - 1], p = Items[i], b = Items[i + 1];
            double v = a.Value + (b.Value - a.Value) * (p.S - a.S) / (b.S - a.S);
            if (Math.Abs(v - p.Value) <= tolerance) Remove(p.S); else i++;
        }
    }

    public bool ExportMATFile(string filepath)
    {
        try { File.WriteAllLines(filepath, Items.Select(p => string.Format(CultureInfo.InvariantCulture, "{0} {1}", p.S, p.Value))); return true; }
        catch (Exception) { return false; }
    }

    /// <summary>Replaces all points by the "s value" lines of the file; false if it cannot be read.</summary>
    public bool ImportMATFile(string filepath)
    {
        var points = new List<T>();
        try
        {
            foreach (var line in File.ReadAllLines(filepath))
            {
                var f = line.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("%") || f[0].StartsWith("#")) continue;
                if (f.Length < 2) return false;
                var p = new T();
                p.SetS(double.Parse(f[0], CultureInfo.InvariantCulture));
                p.Value = double.Parse(f[1], CultureInfo.InvariantCulture);
                points.Add(p);
            }
        }
        catch (Exception) { return false; }
        if (points.Count == 0) return false;
        foreach (var s in Items.Select(p => p.S).ToList()) Remove(s);
        foreach (var p in points) Insert(p.S, p);
        return true;
    }

    private void Raise(NotifyCollectionChangedAction action, T item, int index) =>
        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, item, index));

    public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

    [OnDeserialized]
    private void OnDeserialized(StreamingContext c) { Items ??= new(); foreach (var p in Items) p.Handler = this; }
}

/// <summary>A height point: height H at S, optional slope, and the smoothing transition around it.</summary>
[DataContract]
public class Height : SPoint
{
    [DataMember] private double h, transitionLength = 10;
    [DataMember] private double? slopeAngle;

    public double H { get => h; set => SetProperty(ref h, value); }
    internal override double Value { get => h; set => h = value; }
    /// <summary>True once a slope was given for the point.</summary>
    public bool SlopePropertyActive => slopeAngle.HasValue;
    /// <summary>Slope [°]; unless set, the slope between the neighbouring points.</summary>
    public double SlopeAngle
    {
        get => slopeAngle ?? Math.Atan(NeighbourSlope()) * Geo.Deg;
        set { slopeAngle = value; OnPropertyChanged(); OnPropertyChanged(nameof(SlopeGradient)); OnPropertyChanged(nameof(SlopePropertyActive)); }
    }
    /// <summary>Slope [%].</summary>
    public double SlopeGradient { get => Math.Tan(SlopeAngle / Geo.Deg) * 100; set => SlopeAngle = Math.Atan(value / 100) * Geo.Deg; }
    public double TransitionLength { get => transitionLength; set { if (SetProperty(ref transitionLength, value)) OnPropertyChanged(nameof(ActualTransitionLength)); } }
    /// <summary>The transition length that fits between the neighbouring points (at most half the distance to each).</summary>
    public double ActualTransitionLength
    {
        get
        {
            var list = (Handler as HeightHandler)?.ToList();
            int i = list?.IndexOf(this) ?? -1;
            double t = transitionLength;
            if (i > 0) t = Math.Min(t, S - list[i - 1].S);
            if (i >= 0 && i < list.Count - 1) t = Math.Min(t, list[i + 1].S - S);
            return t;
        }
    }

    private double NeighbourSlope()
    {
        var list = (Handler as HeightHandler)?.ToList();
        int i = list?.IndexOf(this) ?? -1;
        if (i < 0 || list.Count < 2) return 0;
        Height a = list[Math.Max(0, i - 1)], b = list[Math.Min(list.Count - 1, i + 1)];
        return b.S > a.S ? (b.H - a.H) / (b.S - a.S) : 0;
    }
}

[DataContract]
public class HeightHandler : SHandler<Height>
{
    /// <summary>Adds offset to every height.</summary>
    public void ApplyOffset(double offset) { foreach (var p in Items) p.H += offset; }
}

/// <summary>The lateral slope (crossfall) of the road from S on.</summary>
[DataContract]
public class LateralSlope : SPoint
{
    [DataMember] private double angle;

    /// <summary>Slope angle [°].</summary>
    public double Angle { get => angle; set { if (SetProperty(ref angle, value)) OnPropertyChanged(nameof(Gradient)); } }
    /// <summary>Slope [%].</summary>
    public double Gradient { get => Math.Tan(angle / Geo.Deg) * 100; set => Angle = Math.Atan(value / 100) * Geo.Deg; }
    internal override double Value { get => angle; set => angle = value; }
}

[DataContract]
public class LateralSlopeHandler : SHandler<LateralSlope> { }

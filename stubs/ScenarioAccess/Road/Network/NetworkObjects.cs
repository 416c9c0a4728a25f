// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// what lives on roads and junctions (position markers, environment/road objects, shape nodes) and the
// network's V2X signal groups and user signals.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>A marked position on a road or junction (base of RoadPositionMarker and JunctionPositionMarker).</summary>
[DataContract]
public class PositionMarker : PlaceableItem, IPositionMarker
{
    /// <summary>Road or Junction, after the owner.</summary>
    public override object Type => Owner is Junction ? RoadNetworkTypes.Junction : RoadNetworkTypes.Road;
}

/// <summary>A traffic object placed on a road or junction (base of RoadObject and JunctionObject).</summary>
[DataContract]
public class EnvironmentObject : PlaceableItem, IEnvironmentObject
{
    [DataMember] private double z, angleX, angleY, angleZ;
    [DataMember] private int streamId;
    [DataMember] private Guid trafficObjectGuid;
    [DataMember] private EnvironmentObject parent;
    private ObservableCollection<EnvironmentObject> availableParents;

    /// <summary>The road or junction the object stands on.</summary>
    public new RoadNetworkElement Owner
    {
        get => base.Owner as RoadNetworkElement;
        set { var old = Owner; base.Owner = value; if (old != value) OnOwnerChanged(old); }
    }

    /// <summary>Called when the object was put on another road or junction.</summary>
    protected virtual void OnOwnerChanged(RoadNetworkElement oldOwner) { }

    /// <summary>Road or Junction, after the owner.</summary>
    public override object Type => Owner is Junction ? RoadNetworkTypes.Junction : RoadNetworkTypes.Road;

    public virtual double Z { get => z; set => SetProperty(ref z, value); }
    public double AngleX { get => angleX; set { if (SetProperty(ref angleX, value)) OnPropertyChanged(nameof(RelativeAngleX)); } }
    public double AngleY { get => angleY; set { if (SetProperty(ref angleY, value)) OnPropertyChanged(nameof(RelativeAngleY)); } }
    public double AngleZ { get => angleZ; set { if (SetProperty(ref angleZ, value)) OnPropertyChanged(nameof(RelativeAngleZ)); } }

    /// <summary>Angles relative to the parent object (absolute without one).</summary>
    public double RelativeAngleX { get => AngleX - ParentAngle(p => p.AngleX); set => AngleX = value + ParentAngle(p => p.AngleX); }
    public double RelativeAngleY { get => AngleY - ParentAngle(p => p.AngleY); set => AngleY = value + ParentAngle(p => p.AngleY); }
    public double RelativeAngleZ { get => AngleZ - ParentAngle(p => p.AngleZ); set => AngleZ = value + ParentAngle(p => p.AngleZ); }
    private double ParentAngle(Func<EnvironmentObject, double> angle) => parent != null && parent != this ? angle(parent) : 0;

    public int StreamId { get => streamId; set => SetProperty(ref streamId, value); }

    /// <summary>The traffic object (by its Guid) this object shows.</summary>
    public Guid TrafficObjectGuid
    {
        get => trafficObjectGuid;
        set { if (SetProperty(ref trafficObjectGuid, value)) OnPropertyChanged(nameof(TrafficObject)); }
    }

    /// <summary>The traffic object looked up in the traffic object service, or null.</summary>
    public global::torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.TrafficObject TrafficObject => trafficObjectGuid == Guid.Empty ? null
        : FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>()?.Instance?.GetItem(trafficObjectGuid) as global::torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.TrafficObject;

    /// <summary>The parent object (itself if it is a parent), or null.</summary>
    public EnvironmentObject Parent
    {
        get => parent;
        set
        {
            if (!SetProperty(ref parent, value)) return;
            OnPropertyChanged(nameof(ParentID));
            OnPropertyChanged(nameof(RelativeAngleX)); OnPropertyChanged(nameof(RelativeAngleY)); OnPropertyChanged(nameof(RelativeAngleZ));
        }
    }

    /// <summary>ID of the parent; its own ID marks the object as a parent.</summary>
    public int? ParentID
    {
        get => parent?.ID;
        set => Parent = value == null ? null : value == ID ? this : AvailableParents.FirstOrDefault(p => p.ID == value);
    }

    /// <summary>The other objects of the same owner.</summary>
    public ObservableCollection<EnvironmentObject> AvailableParents => availableParents ??= new ObservableCollection<EnvironmentObject>();

    internal void SetAvailableParents(IEnumerable<EnvironmentObject> candidates)
    {
        var wanted = candidates.ToList();
        foreach (var gone in AvailableParents.Except(wanted).ToList()) AvailableParents.Remove(gone);
        foreach (var added in wanted.Except(AvailableParents).ToList()) AvailableParents.Add(added);
        if (parent != null && parent != this && !wanted.Contains(parent)) Parent = null;
    }

    public override string ToString() => ID + ": " + Name;
}

/// <summary>A traffic object on a road, placed by s (along the road) and d (lateral), or absolutely.</summary>
[DataContract]
public class RoadObject : EnvironmentObject
{
    [DataMember] private double s, d, relativeZ;
    [DataMember] private bool enableAbsoluteCoordinates, useLaneMapping;
    [DataMember] private int[] laneMapping = new int[0];

    public RoadObject(Guid trafficObjectGuid, double s, double d) { TrafficObjectGuid = trafficObjectGuid; this.s = s; this.d = d; }

    /// <summary>The road the object stands on.</summary>
    public Road Road => Owner as Road;

    public double S { get => s; set { if (SetProperty(ref s, value)) UpdateAbsolute(); } }
    public double D { get => d; set { if (SetProperty(ref d, value)) UpdateAbsolute(); } }
    /// <summary>Height above the road surface.</summary>
    public double RelativeZ { get => relativeZ; set => SetProperty(ref relativeZ, value); }
    /// <summary>If true, X/Y are given absolutely; otherwise they follow S/D on the road.</summary>
    public bool EnableAbsoluteCoordinates { get => enableAbsoluteCoordinates; set { if (SetProperty(ref enableAbsoluteCoordinates, value)) UpdateAbsolute(); } }
    public bool UseLaneMapping { get => useLaneMapping; set => SetProperty(ref useLaneMapping, value); }
    /// <summary>Indices of the lanes the object applies to.</summary>
    public int[] LaneMapping { get => laneMapping; set => SetProperty(ref laneMapping, value ?? new int[0]); }

    protected override void OnOwnerChanged(RoadNetworkElement oldOwner)
    {
        // the road's end points move with every change of its course
        foreach (var cp in oldOwner?.ConnectionPointsExtended.OfType<ConnectionPoint>() ?? Enumerable.Empty<ConnectionPoint>())
            cp.AbsolutePosition.PropertyChanged -= Road_Changed;
        foreach (var cp in Road?.ConnectionPointsExtended.OfType<ConnectionPoint>() ?? Enumerable.Empty<ConnectionPoint>())
            cp.AbsolutePosition.PropertyChanged += Road_Changed;
        UpdateAbsolute();
    }

    private void Road_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e) => UpdateAbsolute();

    /// <summary>Recomputes X/Y from S/D on the road's reference line (when not absolute).</summary>
    public void UpdateAbsolute()
    {
        if (enableAbsoluteCoordinates || Road == null) return;
        var p = Road.ReferencelineCoordinatesInRange(s, s)?.OfType<SplineVector>().FirstOrDefault();
        if (p == null) return;
        double t = p.Tangent / Geo.Deg;
        X = p.X - Math.Sin(t) * d;
        Y = p.Y + Math.Cos(t) * d;
    }
}

/// <summary>A node of a shape's course (base of RoadNode and JunctionNode).</summary>
[DataContract]
public class Node : OwnedElement { }

/// <summary>A V2X signal group of a junction's traffic light controller.</summary>
[DataContract]
public class V2XSignalGroup : NamedElement, IV2XSignalGroup
{
    [DataMember] private string description = string.Empty;
    private System.ComponentModel.INotifyPropertyChanged owner;

    public string Description { get => description; set => SetProperty(ref description, value); }
    /// <summary>The junction whose controller holds the group (set by the controller).</summary>
    public System.ComponentModel.INotifyPropertyChanged Owner { get => owner; set => SetProperty(ref owner, value); }
    public override string ToString() => ID + ": " + Name;
}

/// <summary>A user-defined signal of the network (index, alias, value, comment).</summary>
[DataContract]
public class UserSignal : Element
{
    [DataMember] private int index;
    [DataMember] private string alias = string.Empty, comment = string.Empty;
    [DataMember] private double value;

    public UserSignal(int index) => this.index = index;
    public int Index => index;
    public string Alias { get => alias; set => SetProperty(ref alias, value ?? string.Empty); }
    public string Comment { get => comment; set => SetProperty(ref comment, value ?? string.Empty); }
    public double Value { get => value; set => SetProperty(ref this.value, value); }
    public override string ToString() => $"UserSignal[{index}] {alias}";
}

/// <summary>The network's fixed set of user signals, UserSignal[0..Count-1].</summary>
[CollectionDataContract]
public class UserSignalList : ObservableCollection<UserSignal>
{
    /// <summary>Number of user signals a network has.</summary>
    public const int SignalCount = 10;

    public UserSignalList() { }

    /// <summary>A list with the signals 0..count-1.</summary>
    public static UserSignalList CreateDefault(int count = SignalCount)
    {
        var list = new UserSignalList();
        for (int i = 0; i < count; i++) list.Add(new UserSignal(i));
        return list;
    }

    /// <summary>Takes alias, value and comment of every signal over from other (by index; replaces the items).</summary>
    public void CopyFrom(IEnumerable<UserSignal> other)
    {
        foreach (var source in other)
        {
            var copy = new UserSignal(source.Index) { Alias = source.Alias, Comment = source.Comment, Value = source.Value };
            int i = this.ToList().FindIndex(u => u.Index == source.Index);
            if (i >= 0) this[i] = copy; else Add(copy);
        }
    }
}

// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// lane sections, their lanes (center lane 0, left lanes 1, 2, ..., right lanes -1, -2, ...), lane links and V2X lane data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

[DataContract]
public class V2XLaneProperties : PropertyReferenceContainer, IV2XLaneProperties
{
    [DataMember] private V2XLaneAttributeType laneAttribute;
    [DataMember] private V2XLaneSharingType laneSharing = V2XLaneSharingType.Car;
    [DataMember] private int numberOfGridPoints = 10, signalGroupID = -1;
    [DataMember] private double radius = 1;

    public V2XLaneAttributeType LaneAttribute { get => laneAttribute; set => SetProperty(ref laneAttribute, value); }
    public V2XLaneSharingType LaneSharing { get => laneSharing; set => SetProperty(ref laneSharing, value); }
    public int NumberOfGridPoints { get => numberOfGridPoints; set => SetProperty(ref numberOfGridPoints, value); }
    public double Radius { get => radius; set => SetProperty(ref radius, value); }
    public int SignalGroupID { get => signalGroupID; set => SetProperty(ref signalGroupID, value); }

    public void CopyFrom(IV2XLaneProperties s)
    {
        LaneAttribute = s.LaneAttribute; LaneSharing = s.LaneSharing; NumberOfGridPoints = s.NumberOfGridPoints; Radius = s.Radius; SignalGroupID = s.SignalGroupID;
    }
}

/// <summary>A link from a lane to the lane that follows (successor) or precedes (predecessor) it.</summary>
[DataContract]
public class LaneLink : Element, ILaneLink
{
    [DataMember] private BasicLane startLane, targetLane;
    [DataMember] private AllowedManeuverType allowedManeuver;

    public LaneLink(BasicLane startLane, BasicLane targetLane, AllowedManeuverType allowedManeuver)
    {
        this.startLane = startLane; this.targetLane = targetLane; this.allowedManeuver = allowedManeuver;
    }

    public IBasicLane StartLane => startLane;
    public IBasicLane TargetLane => targetLane;
    public AllowedManeuverType AllowedManeuver { get => allowedManeuver; set => SetProperty(ref allowedManeuver, value); }
    public bool AddAllowedManeuver(AllowedManeuverType m) => m != 0 && !allowedManeuver.HasFlag(m) && SetProperty(ref allowedManeuver, allowedManeuver | m, nameof(AllowedManeuver));
    public bool RemoveAllowedManeuver(AllowedManeuverType m) => m != 0 && allowedManeuver.HasFlag(m) && SetProperty(ref allowedManeuver, allowedManeuver & ~m, nameof(AllowedManeuver));
}

[DataContract]
public abstract class BasicLane : PropertyReferenceContainer, IBasicLane
{
    [DataMember] private double width = 3.5;
    [DataMember] private DrivingDirectionTypes drivingDirection;
    [DataMember] private bool isDrivable = true, isPreferredDirect, isPreferredOncoming;
    [DataMember] private int laneIndex;
    [DataMember] private V2XLaneProperties v2x = new();
    [DataMember] private ObservableCollection<ILaneLink> successors = new(), predecessors = new();
    private ReadOnlyObservableCollectionWithPublicEvents<ILaneLink> roSuccessors, roPredecessors;

    public ILaneSection Owner { get; internal set; }
    protected override PropertyReferenceContainer Container => Owner as LaneSection;
    public double Width { get => width; set => SetProperty(ref width, value); }
    public DrivingDirectionTypes DrivingDirection { get => drivingDirection; set => SetProperty(ref drivingDirection, value); }
    public bool IsDrivable { get => isDrivable; set => SetProperty(ref isDrivable, value); }
    public int LaneIndex { get => laneIndex; set => SetProperty(ref laneIndex, value); }
    public IV2XLaneProperties V2XLaneProperties => v2x ??= new V2XLaneProperties();

    /// <summary>Marks this lane as the preferred lane in driving direction; the section keeps only one.</summary>
    public bool IsPreferredDirect { get => isPreferredDirect; set => SetPreferred(value, true); }
    public bool IsPreferredOncoming { get => isPreferredOncoming; set => SetPreferred(value, false); }

    internal void SetPreferred(bool value, bool direct)
    {
        if (value && Owner is LaneSection section)
            foreach (var other in section.GetLanes().Where(l => l != this)) other.SetPreferred(false, direct);
        ref bool field = ref direct ? ref isPreferredDirect : ref isPreferredOncoming;
        if (field == value) return;
        field = value;
        OnPropertyChanged(direct ? nameof(IsPreferredDirect) : nameof(IsPreferredOncoming));
        OnPropertyChanged("IsPrefered");
    }

    public ReadOnlyObservableCollectionWithPublicEvents<ILaneLink> ReadOnlySuccessorLaneLinks => roSuccessors ??= new(successors ??= new());
    public ReadOnlyObservableCollectionWithPublicEvents<ILaneLink> ReadOnlyPredecessorLaneLinks => roPredecessors ??= new(predecessors ??= new());

    /// <summary>Links this lane to the lane with the index at the connection point's lane section.</summary>
    public bool AddSuccessorLaneLink(int index, bool recursive = false, IRoadConnectionPoint connectionPoint = null, AllowedManeuverType allowedManeuver = AllowedManeuverType.NotDefined)
        => AddLink(true, index, recursive, connectionPoint, allowedManeuver);
    public bool AddPredecessorLaneLink(int index, bool recursive = false, IRoadConnectionPoint connectionPoint = null, AllowedManeuverType allowedManeuver = AllowedManeuverType.NotDefined)
        => AddLink(false, index, recursive, connectionPoint, allowedManeuver);
    public bool RemoveSuccessorLaneLink(ILaneLink laneLink, bool recursive) => RemoveLink(true, laneLink, recursive);
    public bool RemovePredecessorLaneLink(ILaneLink laneLink, bool recursive) => RemoveLink(false, laneLink, recursive);

    private ObservableCollection<ILaneLink> Links(bool successor) => successor ? (successors ??= new()) : (predecessors ??= new());

    private bool AddLink(bool successor, int index, bool recursive, IRoadConnectionPoint cp, AllowedManeuverType m)
    {
        var target = (cp?.LaneSection ?? Owner)?.GetLaneList().OfType<BasicLane>().FirstOrDefault(l => l.LaneIndex == index);
        if (target == null || Links(successor).Any(l => l.TargetLane == target)) return false;
        Links(successor).Add(new LaneLink(this, target, m));
        if (recursive && !target.Links(!successor).Any(l => l.TargetLane == this)) target.Links(!successor).Add(new LaneLink(target, this, m));
        return true;
    }

    private bool RemoveLink(bool successor, ILaneLink link, bool recursive)
    {
        if (!Links(successor).Remove(link)) return false;
        if (recursive && link.TargetLane is BasicLane t)
            foreach (var back in t.Links(!successor).Where(l => l.TargetLane == this).ToList()) t.Links(!successor).Remove(back);
        return true;
    }

    /// <summary>Removes all lane links (after paste/copy).</summary>
    public void ClearLaneLinks() { Links(true).Clear(); Links(false).Clear(); }

    public virtual void CopyFrom(BasicLane source)
    {
        if (source == null) return;
        Width = source.Width; DrivingDirection = source.DrivingDirection; IsDrivable = source.IsDrivable;
        v2x.CopyFrom(source.V2XLaneProperties);
    }
}

/// <summary>A lane left (index &gt; 0) or right (index &lt; 0) of the center lane, with its outer line.</summary>
[DataContract]
public class Lane : BasicLane
{
    [DataMember] private LineProperty outerLine = new(LineTypes.Dash);

    public LineProperty OuterLine { get => outerLine; set { if (value != null) SetProperty(ref outerLine, value); } }
    public LineTypes OuterLineType
    {
        get => outerLine.LineType;
        set { if (outerLine.LineType == value) return; outerLine.LineType = value; OnPropertyChanged(); }
    }

    public override void CopyFrom(BasicLane source)
    {
        base.CopyFrom(source);
        if (source is Lane l) { OuterLineType = l.OuterLineType; outerLine.CopyFrom(l.OuterLine); }
    }
}

/// <summary>The lane on the reference line (index 0), with a line on each side.</summary>
[DataContract]
public class CenterLane : BasicLane, ICenterLane
{
    [DataMember] private ILineProperty leftLine = new LineProperty(LineTypes.Solid), rightLine = new LineProperty(LineTypes.None);

    public CenterLane() => Width = 0;

    public ILineProperty LeftLine { get => leftLine; set { if (value != null) SetProperty(ref leftLine, value); } }
    public ILineProperty RightLine { get => rightLine; set { if (value != null) SetProperty(ref rightLine, value); } }
    public LineTypes LeftLineType { get => Line(leftLine); set => SetType(leftLine, value); }
    public LineTypes RightLineType { get => Line(rightLine); set => SetType(rightLine, value, nameof(RightLineType)); }

    private static LineTypes Line(ILineProperty p) => (p as LineProperty)?.LineType ?? LineTypes.None;
    private void SetType(ILineProperty p, LineTypes value, string name = nameof(LeftLineType))
    {
        if (p is not LineProperty lp || lp.LineType == value) return;
        lp.LineType = value;
        OnPropertyChanged(name);
    }

    public override void CopyFrom(BasicLane source)
    {
        base.CopyFrom(source);
        if (source is CenterLane c)
        {
            LeftLineType = c.LeftLineType; RightLineType = c.RightLineType;
            leftLine.CopyFrom(c.LeftLine as LineProperty); rightLine.CopyFrom(c.RightLine as LineProperty);
        }
    }
}

/// <summary>The side lanes of a section by lane index.</summary>
[DataContract]
public class LaneList : IItemHandler<int, Lane>, IEnumerable<Lane>, INotifyCollectionChanged
{
    [DataMember] private List<Lane> lanes = new();
    internal LaneSection Owner;

    [field: NonSerialized] public event NotifyCollectionChangedEventHandler CollectionChanged;

    public int Count => lanes.Count;
    public Lane this[int laneIndex] => lanes.FirstOrDefault(l => l.LaneIndex == laneIndex);
    public bool ContainsKey(int laneIndex) => this[laneIndex] != null;

    /// <summary>Adds the lane under a free index (not 0).</summary>
    public bool Insert(int laneIndex, Lane lane)
    {
        if (lane == null || laneIndex == 0 || ContainsKey(laneIndex) || lanes.Contains(lane)) return false;
        lane.LaneIndex = laneIndex;
        lane.Owner = Owner;
        lanes.Add(lane);
        Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, lane, lanes.Count - 1));
        return true;
    }

    /// <summary>Removes the lane with the index; returns it, or null.</summary>
    public Lane Remove(int laneIndex)
    {
        var lane = this[laneIndex];
        if (lane == null) return null;
        int i = lanes.IndexOf(lane);
        lanes.RemoveAt(i);
        Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, lane, i));
        return lane;
    }

    /// <summary>Puts the lane in place of the one with the index; returns the old one, or null.</summary>
    public Lane Replace(int laneIndex, Lane lane)
    {
        var old = this[laneIndex];
        if (old == null || lane == null) return null;
        int i = lanes.IndexOf(old);
        lane.LaneIndex = laneIndex;
        lane.Owner = Owner;
        lanes[i] = lane;
        Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, lane, old, i));
        return old;
    }

    public void Clear()
    {
        lanes.Clear();
        Raise(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    private void Raise(NotifyCollectionChangedEventArgs e)
    {
        CollectionChanged?.Invoke(this, e);
        Owner?.LanesChanged();
    }

    public IEnumerator<Lane> GetEnumerator() => lanes.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

/// <summary>A stretch of road with a constant set of lanes.</summary>
[DataContract]
public class LaneSection : AppendableItem, ILaneSection
{
    [DataMember] private CenterLane centerLane = new();
    [DataMember] private LaneList lanes = new();
    [DataMember] private double leftBorderWidth, rightBorderWidth, offsetReferenceLine, transitionLength;
    private AdditionalFlags internalFlags;

    public LaneSection()
    {
        Length = 100;
        Wire();
    }

    public ICenterLane CenterLane
    {
        get => centerLane;
        set
        {
            if (value is not CenterLane c || c == centerLane) return;
            centerLane.PropertyChanged -= Lane_PropertyChanged;
            centerLane = c;
            Wire();
            OnPropertyChanged();
        }
    }
    public LaneList Lanes => lanes;
    INotifyCollectionChanged ILaneSection.Lanes => lanes;
    public AdditionalFlags InternalFlags { get => internalFlags; internal set => SetProperty(ref internalFlags, value); }
    public double LeftBorderWidth { get => leftBorderWidth; set => SetProperty(ref leftBorderWidth, value); }
    public double RightBorderWidth { get => rightBorderWidth; set => SetProperty(ref rightBorderWidth, value); }
    /// <summary>Lateral shift of the lanes to the left of the reference line [m].</summary>
    public double OffsetReferenceLine { get => offsetReferenceLine; set => SetProperty(ref offsetReferenceLine, value); }
    public double TransitionLength { get => transitionLength; set => SetProperty(ref transitionLength, value); }

    /// <summary>Index of the preferred lane in driving direction (0 if none); setting it marks that lane.</summary>
    public int PreferredDirectLaneIndex { get => GetLanes().FirstOrDefault(l => l.IsPreferredDirect)?.LaneIndex ?? 0; set => Prefer(value, true); }
    public int PreferredOncomingLaneIndex { get => GetLanes().FirstOrDefault(l => l.IsPreferredOncoming)?.LaneIndex ?? 0; set => Prefer(value, false); }

    public DrivingDirectionTypes PossibleDrivingDirection =>
        GetLanes().Where(l => l.IsDrivable).Aggregate(DrivingDirectionTypes.Unspecified, (d, l) => d | l.DrivingDirection);

    public IEnumerable<BasicLane> GetLanes() => new BasicLane[] { centerLane }.Concat(lanes);
    public IEnumerable<IBasicLane> GetLaneList() => GetLanes();

    /// <summary>Width of all lanes and borders; ISO counts the line widths too.</summary>
    public double Width(LineInterpretationTypes lit) =>
        LeftWidth(lanes.Select(l => l.LaneIndex).DefaultIfEmpty(0).Max(), lit) + RightWidth(lanes.Select(l => l.LaneIndex).DefaultIfEmpty(0).Min(), lit) + leftBorderWidth + rightBorderWidth;

    /// <summary>Distance from the reference line to the outer edge of left lane laneIndex.</summary>
    public double LeftWidth(int laneIndex, LineInterpretationTypes lit) => SideWidth(Math.Abs(laneIndex), 1, lit) + offsetReferenceLine;
    /// <summary>Distance from the reference line to the outer edge of right lane laneIndex.</summary>
    public double RightWidth(int laneIndex, LineInterpretationTypes lit) => SideWidth(Math.Abs(laneIndex), -1, lit) - offsetReferenceLine;

    private double SideWidth(int count, int side, LineInterpretationTypes lit)
    {
        bool iso = lit == LineInterpretationTypes.ISO;
        double w = centerLane.Width / 2 + (iso ? ((side > 0 ? centerLane.LeftLine : centerLane.RightLine) as LineProperty)?.WidthOfLine ?? 0 : 0);
        for (int i = 1; i <= count; i++)
            if (lanes[i * side] is Lane l) w += l.Width + (iso ? l.OuterLine.WidthOfLine : 0);
        return w;
    }

    private void Prefer(int laneIndex, bool direct)
    {
        var lane = GetLanes().FirstOrDefault(l => l.LaneIndex == laneIndex);
        if (lane != null) lane.SetPreferred(true, direct);
        else foreach (var l in GetLanes()) l.SetPreferred(false, direct);
        OnPropertyChanged(direct ? nameof(PreferredDirectLaneIndex) : nameof(PreferredOncomingLaneIndex));
    }

    public void CopyFrom(LaneSection source)
    {
        if (source == null || source == this) return;
        Name = source.Name; Length = source.Length;
        LeftBorderWidth = source.LeftBorderWidth; RightBorderWidth = source.RightBorderWidth;
        OffsetReferenceLine = source.OffsetReferenceLine; TransitionLength = source.TransitionLength;
        centerLane.CopyFrom(source.centerLane);
        lanes.Clear();
        foreach (var l in source.lanes) { var lane = new Lane(); lane.CopyFrom(l); lanes.Insert(l.LaneIndex, lane); }
    }

    internal void LanesChanged()
    {
        foreach (var l in lanes) { l.Owner = this; l.PropertyChanged -= Lane_PropertyChanged; l.PropertyChanged += Lane_PropertyChanged; }
        OnPropertyChanged(nameof(PossibleDrivingDirection));
    }

    private void Lane_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName is nameof(BasicLane.DrivingDirection) or nameof(BasicLane.IsDrivable)) OnPropertyChanged(nameof(PossibleDrivingDirection));
    }

    private void Wire()
    {
        lanes ??= new LaneList();
        lanes.Owner = this;
        centerLane.Owner = this;
        centerLane.LaneIndex = 0;
        centerLane.PropertyChanged -= Lane_PropertyChanged;
        centerLane.PropertyChanged += Lane_PropertyChanged;
        LanesChanged();
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context) => Wire();
}

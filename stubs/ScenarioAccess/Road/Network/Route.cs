// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// routes through the network (sections over roads and junctions) and how they are checked.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>Overall state of a route: usable, only implausible, or unusable.</summary>
public enum RouteViolation { None, NotPlausible, InvalidRoute }

/// <summary>A trajectory shape of a junction, checked against the section it may serve as path for.</summary>
[DataContract]
public class CheckedTrajectory : ICheckedTrajectory
{
    /// <summary>How far [m] the trajectory's ends may lie from the connection points.</summary>
    public const double MaxOffset = 0.5;

    public CheckedTrajectory(Shape trajectory, ConnectionPoint start, ConnectionPoint end)
    {
        Trajectory = trajectory; Start = start; End = end;
    }

    [DataMember] public Shape Trajectory { get; private set; }
    [DataMember] public ConnectionPoint Start { get; private set; }
    [DataMember] public ConnectionPoint End { get; private set; }

    /// <summary>The course of the trajectory (node positions).</summary>
    public List<(double X, double Y)> Course => Trajectory?.Course ?? new List<(double X, double Y)>();

    /// <summary>Computed from the course: ends on the connection points, direction kept.</summary>
    public TrajectoryViolationTypes Violation
    {
        get
        {
            var course = Course;
            if (course.Count < 2) return TrajectoryViolationTypes.StartPointNotOnConnectionPoint | TrajectoryViolationTypes.EndPointNotOnConnectionPoint;
            var v = TrajectoryViolationTypes.None;
            if (Start != null && Distance(course[0], Start) > MaxOffset) v |= TrajectoryViolationTypes.StartPointNotOnConnectionPoint;
            if (End != null && Distance(course[course.Count - 1], End) > MaxOffset) v |= TrajectoryViolationTypes.EndPointNotOnConnectionPoint;
            if (Start != null && End != null && Distance(course[0], End) + MaxOffset < Distance(course[0], Start))
                v |= TrajectoryViolationTypes.DirectionTypeChanged;
            return v;
        }
    }

    /// <summary>Length of the course [m].</summary>
    public double Length
    {
        get
        {
            var c = Course; double l = 0;
            for (int i = 1; i < c.Count; i++) l += Math.Sqrt(Math.Pow(c[i].X - c[i - 1].X, 2) + Math.Pow(c[i].Y - c[i - 1].Y, 2));
            return l;
        }
    }

    private static double Distance((double X, double Y) p, ConnectionPoint cp) =>
        Math.Sqrt(Math.Pow(p.X - cp.AbsolutePosition.ReadOnlyX, 2) + Math.Pow(p.Y - cp.AbsolutePosition.ReadOnlyY, 2));

    public override bool Equals(object obj) => obj is CheckedTrajectory o && o.Trajectory == Trajectory && o.Start == Start && o.End == End;
    public override int GetHashCode() => Trajectory?.GetHashCode() ?? 0;
    public override string ToString() => Trajectory?.Name ?? "Default";
}

/// <summary>The part of a route on one road or junction, from the connection point entered to the one left.</summary>
[DataContract]
public class RouteSection : PropertyReferenceContainer, IRouteSection
{
    [DataMember] private ConnectionPoint start, end;
    [DataMember] private CheckedTrajectory path;
    private ObservableCollection<ICheckedTrajectory> trajectories;
    private ReadOnlyObservableCollectionWithPublicEvents<ICheckedTrajectory> roTrajectories;
    private RouteSectionViolationTypes violation;

    public RouteSection(ConnectionPoint start, ConnectionPoint end)
    {
        this.start = start; this.end = end;
        Check();
    }

    public ConnectionPoint StartConnectionPoint => start;
    public ConnectionPoint EndConnectionPoint => end;
    /// <summary>The road or junction the section runs over.</summary>
    public RoadNetworkElement Owner => start?.Owner;
    /// <summary>The route the section belongs to, which passes its show requests on (not serialized; the route sets it again).</summary>
    internal Route Route;
    protected override PropertyReferenceContainer Container => Route;

    /// <summary>The trajectories of the junction this section may follow (none on roads).</summary>
    public ReadOnlyObservableCollectionWithPublicEvents<ICheckedTrajectory> ReadOnlyTrajectories
    {
        get
        {
            if (roTrajectories == null) { trajectories = new(); roTrajectories = new(trajectories); UpdateTrajectories(); }
            return roTrajectories;
        }
    }

    /// <summary>The trajectory chosen as path (null: the default course).</summary>
    public CheckedTrajectory Path
    {
        get => path;
        set { if (!Equals(path, value)) { path = value; OnPropertyChanged(); Check(); } }
    }

    /// <summary>Length [m]: the road length, or the path's / straight course over a junction.</summary>
    public double Length => Owner is Road road ? road.Length
        : path?.Length > 0 ? path.Length
        : start != null && end != null ? start.DistanceTo(end) : 0;

    public RouteSectionViolationTypes Violation => violation;

    /// <summary>The road connection points one can drive into after this section.</summary>
    public IEnumerable<RoadConnectionPoint> NextAccessibleRoadConnectionPoint
    {
        get
        {
            switch (end?.CounterPart)
            {
                case RoadConnectionPoint road: return new[] { road };
                case ConnectionPoint junctionPoint when junctionPoint.Owner != null:
                    return junctionPoint.Owner.ConnectionPointsExtended.OfType<ConnectionPoint>()
                        .Where(c => c != junctionPoint).Select(c => c.CounterPart as RoadConnectionPoint).Where(c => c != null).ToList();
                default: return Enumerable.Empty<RoadConnectionPoint>();
            }
        }
    }

    /// <summary>Rebuilds the trajectory list from the owner's trajectory shapes.</summary>
    public void UpdateTrajectories()
    {
        if (trajectories == null) return;
        var shapes = Owner is Junction ? Owner.ReadOnlyShapeList.OfType<Shape>().Where(s => s.ShapeObject?.Type == ShapeObjectTypes.Trajectory) : Enumerable.Empty<Shape>();
        var wanted = shapes.Select(s => new CheckedTrajectory(s, start, end)).ToList();
        foreach (var gone in trajectories.Where(t => !wanted.Contains(t)).ToList()) trajectories.Remove(gone);
        foreach (var added in wanted.Where(t => !trajectories.Contains(t))) trajectories.Add(added);
    }

    /// <summary>Recomputes Violation from the connection points and the path.</summary>
    public void Check()
    {
        var v = RouteSectionViolationTypes.NoViolation;
        if (start == null || end == null || start.Owner == null || start.Owner != end.Owner || (start.IsConnected && !start.IsValid) || (end.IsConnected && !end.IsValid))
            v |= RouteSectionViolationTypes.ConnectionPointInvalid;
        if (path != null)
        {
            if (path.Trajectory == null || path.Trajectory.IsRemoved || Owner?.ReadOnlyShapeList.Contains(path.Trajectory) != true)
                v |= RouteSectionViolationTypes.TrajectoryChangedToNoTrajectory;
            else
            {
                var pv = path.Violation;
                if ((pv & (TrajectoryViolationTypes.StartPointNotOnConnectionPoint | TrajectoryViolationTypes.EndPointNotOnConnectionPoint)) != 0)
                    v |= RouteSectionViolationTypes.TrajectoryNotOnConnectionPoint;
                if (pv.HasFlag(TrajectoryViolationTypes.DirectionTypeChanged)) v |= RouteSectionViolationTypes.TrajectoryFalseDirection;
            }
        }
        if (v == violation) return;
        violation = v;
        OnPropertyChanged(nameof(Violation));
    }
}

/// <summary>A route: a chain of sections over connected roads and junctions.</summary>
[DataContract]
public class Route : DetailedElement
{
    [DataMember] private ObservableCollection<RouteSection> sections = new();
    [DataMember] private bool isClosed;
    private ReadOnlyObservableCollectionWithPublicEvents<RouteSection> roSections;
    private RouteViolationTypes violation = RouteViolationTypes.Empty;

    public Route() => CheckValidity();

    public ReadOnlyObservableCollectionWithPublicEvents<RouteSection> SectionsReadOnlyList => roSections ??= new(sections);

    public RouteViolationTypes Violation => violation;
    public bool IsValid => violation == RouteViolationTypes.NoViolation;

    /// <summary>Unusable if empty, broken or leaving the network; otherwise at most implausible.</summary>
    public RouteViolation RouteViolation =>
        (violation & (RouteViolationTypes.Empty | RouteViolationTypes.Connection | RouteViolationTypes.UnexpectedElement)) != 0 ? RouteViolation.InvalidRoute
        : violation != RouteViolationTypes.NoViolation ? RouteViolation.NotPlausible : RouteViolation.None;

    /// <summary>Index of the first section that is not joined to its predecessor or is invalid; -1 if none.</summary>
    public int IndexOfFirstViolationConnectionPoint
    {
        get
        {
            for (int i = 0; i < sections.Count; i++)
                if ((i > 0 && !Joined(sections[i - 1], sections[i])) || sections[i].Violation != RouteSectionViolationTypes.NoViolation) return i;
            return -1;
        }
    }

    /// <summary>True if the end of the last section leads back into the first.</summary>
    public bool IsCloseable => sections.Count >= 2 && Joined(sections[sections.Count - 1], sections[0]);

    public bool IsClosed
    {
        get => isClosed;
        set { if (SetProperty(ref isClosed, value && IsCloseable)) CheckValidity(); }
    }

    public double Length => sections.Sum(s => s.Length);

    /// <summary>Direct if the route enters its first road at the road start, Oncoming if at the end.</summary>
    public DrivingDirectionTypes DrivingDirectionOfRoute =>
        sections.Select(s => s.StartConnectionPoint).OfType<RoadConnectionPoint>().FirstOrDefault() is RoadConnectionPoint first
            ? first.Location == RoadConnectionPointPositionTypes.Start ? DrivingDirectionTypes.Direct : DrivingDirectionTypes.Oncoming
            : DrivingDirectionTypes.Unspecified;

    /// <summary>The road entries reachable from the end of the route.</summary>
    public IEnumerable<RoadConnectionPoint> PossibleNextRoads =>
        sections.Count == 0 ? Enumerable.Empty<RoadConnectionPoint>() : sections[sections.Count - 1].NextAccessibleRoadConnectionPoint;

    /// <summary>Appends the road entered at connectionPoint (and the junction passed before it, if any).</summary>
    public void Add(IRoadConnectionPoint connectionPoint)
    {
        if (connectionPoint is not RoadConnectionPoint entry) return;
        if (sections.Count > 0)
        {
            var lastEnd = sections[sections.Count - 1].EndConnectionPoint;
            if (lastEnd?.CounterPart is ConnectionPoint arrival && arrival != entry && arrival is not RoadConnectionPoint
                && entry.CounterPart is ConnectionPoint departure && departure.Owner == arrival.Owner)
                AddSection(new RouteSection(arrival, departure));
        }
        AddSection(new RouteSection(entry, entry.OtherEnd ?? entry));
        CheckValidity();
    }

    /// <summary>Removes a section.</summary>
    public void Delete(IRouteSection section)
    {
        if (section is not RouteSection s || !sections.Contains(s)) return;
        s.PropertyChanged -= Section_PropertyChanged;
        s.Route = null;
        sections.Remove(s);
        s.IsRemoved = true;
        CheckValidity();
    }

    /// <summary>Recomputes the sections' and the route's violations.</summary>
    public void CheckValidity()
    {
        foreach (var s in sections) { s.UpdateTrajectories(); s.Check(); }
        var v = RouteViolationTypes.NoViolation;
        if (sections.Count == 0) v |= RouteViolationTypes.Empty;
        if (isClosed && sections.Count < 2) v |= RouteViolationTypes.TooFewSections;
        for (int i = 1; i < sections.Count; i++) if (!Joined(sections[i - 1], sections[i])) v |= RouteViolationTypes.Connection;
        if (isClosed && !IsCloseable) v |= RouteViolationTypes.Connection;
        if (sections.Any(s => s.Violation != RouteSectionViolationTypes.NoViolation)) v |= RouteViolationTypes.InvalidSection;
        if (sections.Any(s => s.Owner == null || s.Owner.IsRemoved)) v |= RouteViolationTypes.UnexpectedElement;
        bool changed = v != violation;
        violation = v;
        if (changed) { OnPropertyChanged(nameof(Violation)); OnPropertyChanged(nameof(RouteViolation)); }
        OnPropertyChanged(nameof(IsValid));
        OnPropertyChanged(nameof(IsCloseable));
        OnPropertyChanged(nameof(Length));
        OnPropertyChanged(nameof(DrivingDirectionOfRoute));
    }

    private static bool Joined(RouteSection a, RouteSection b) =>
        a.EndConnectionPoint?.CounterPart is ConnectionPoint next && next != null
        && (next == b.StartConnectionPoint
            || (b.StartConnectionPoint?.CounterPart is ConnectionPoint back && next is not RoadConnectionPoint && back.Owner == next.Owner));

    private void AddSection(RouteSection s)
    {
        s.PropertyChanged += Section_PropertyChanged;
        s.Route = this;
        sections.Add(s);
    }

    private void Section_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(RouteSection.Violation)) CheckValidity();
    }

    [OnDeserialized]
    private void OnDeserializedRoute(StreamingContext c)
    {
        foreach (var s in sections) { s.PropertyChanged += Section_PropertyChanged; s.Route = this; }
        violation = RouteViolationTypes.Empty;
    }
}

// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// the road: start parameters, reference line (segments), lane sections, sceneries, height and lateral slope profiles,
// surface maps; its course is recomputed from the segments whenever they change. Also road nodes and position markers.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>Where and how a road starts: the reference line start (X, Y, heading Angle [°]), the first height (Z)
/// and the first lateral slope angle (Q [°]); it reads and writes those objects and passes their changes on.</summary>
public class RoadStartParameter : Element
{
    private readonly Road road;
    private Height height;
    private LateralSlope slope;

    internal RoadStartParameter(Road road)
    {
        this.road = road;
        Vector.PropertyChanged += (s, e) => OnPropertyChanged(e.PropertyName == nameof(SplineVector.Tangent) ? nameof(Angle) : e.PropertyName);
        Attach();
    }

    private SplineVector Vector => road.Segments.StartParameter;
    public double X { get => Vector.X; set => Vector.X = value; }
    public double Y { get => Vector.Y; set => Vector.Y = value; }
    public double Angle { get => Vector.Tangent; set => Vector.Tangent = value; }
    public double Z { get => height?.H ?? 0; set { if (height != null) height.H = value; } }
    public double Q { get => slope?.Angle ?? 0; set { if (slope != null) slope.Angle = value; } }

    /// <summary>Follows the current first height and lateral slope points.</summary>
    internal void Attach()
    {
        if (height != road.Heights.GetItemByIndex(0))
        {
            if (height != null) height.PropertyChanged -= Height_PropertyChanged;
            height = road.Heights.GetItemByIndex(0);
            if (height != null) height.PropertyChanged += Height_PropertyChanged;
            OnPropertyChanged(nameof(Z));
        }
        if (slope != road.LateralSlopes.GetItemByIndex(0))
        {
            if (slope != null) slope.PropertyChanged -= Slope_PropertyChanged;
            slope = road.LateralSlopes.GetItemByIndex(0);
            if (slope != null) slope.PropertyChanged += Slope_PropertyChanged;
            OnPropertyChanged(nameof(Q));
        }
    }

    private void Height_PropertyChanged(object sender, PropertyChangedEventArgs e) { if (e.PropertyName == nameof(Height.H)) OnPropertyChanged(nameof(Z)); }
    private void Slope_PropertyChanged(object sender, PropertyChangedEventArgs e) { if (e.PropertyName == nameof(LateralSlope.Angle)) OnPropertyChanged(nameof(Q)); }
}

[DataContract]
public class Road : RoadNetworkElement
{
    [DataMember] private SegmentHandler segments;
    [DataMember] private AppendableItemHandler<LaneSection> laneSections;
    [DataMember] private EnvironmentSectionHandler environmentSections;
    [DataMember] private HeightHandler heights = new();
    [DataMember] private LateralSlopeHandler lateralSlopes = new();
    [DataMember] private MapHandler<RoadMapPoint> maps = new();
    private RoadStartParameter start;
    [DataMember] private RoadEndParameter end = new();
    [DataMember] private RoadConnectionPoint startPoint, endPoint;
    [DataMember] private TrafficTypes trafficType;
    [DataMember] private InterpolationTypes heightInterpolation;
    private bool updating;

    public Road()
    {
        segments = new SegmentHandler(this);
        laneSections = new AppendableItemHandler<LaneSection>(this);
        environmentSections = new EnvironmentSectionHandler(this);
        startPoint = new RoadConnectionPoint(this, RoadConnectionPointPositionTypes.Start);
        endPoint = new RoadConnectionPoint(this, RoadConnectionPointPositionTypes.End);
        segments.Add(new Straight());
        var section = new LaneSection();
        section.Lanes.Insert(1, new Lane { DrivingDirection = DrivingDirectionTypes.Oncoming });
        section.Lanes.Insert(-1, new Lane { DrivingDirection = DrivingDirectionTypes.Direct });
        laneSections.Add(section);
        environmentSections.Add(new ESBatter());
        heights.Insert(0, new Height());
        lateralSlopes.Insert(0, new LateralSlope());
        Wire();
    }

    public SegmentHandler Segments => segments;
    public AppendableItemHandler<LaneSection> LaneSections => laneSections;
    public EnvironmentSectionHandler EnvironmentSections => environmentSections;
    public HeightHandler Heights => heights;
    public LateralSlopeHandler LateralSlopes => lateralSlopes;
    public MapHandler<RoadMapPoint> Maps => maps;
    public RoadStartParameter RoadStartParameter => start;
    /// <summary>Start of the reference line: X, Y and heading (Tangent [°]).</summary>
    public SplineVector StartParameter => segments.StartParameter;
    public RoadEndParameter RoadEndParameter => end;
    public override IEnumerable<IConnectionPoint> ConnectionPointsExtended => new IConnectionPoint[] { startPoint, endPoint };

    /// <summary>Length of the reference line: the sum of the segments.</summary>
    public double Length => segments.Length;
    public TrafficTypes TrafficType { get => trafficType; set => SetProperty(ref trafficType, value); }
    public InterpolationTypes HeightInterpolation { get => heightInterpolation; set => SetProperty(ref heightInterpolation, value); }
    /// <summary>True if the reference line ends where and as it starts.</summary>
    public bool RoadClosed =>
        Math.Abs(end.X - start.X) < 0.01 && Math.Abs(end.Y - start.Y) < 0.01 && Math.Abs(Normalize(end.Angle - start.Angle)) < 0.1 && Length > 0;

    public DrivingDirectionTypes PossibleDrivingDirection =>
        laneSections.Aggregate(DrivingDirectionTypes.Unspecified, (d, s) => d | s.PossibleDrivingDirection);

    /// <summary>Number of lanes in driving direction (right lanes in right-hand traffic); setting it adds or removes outer lanes in every section.</summary>
    public int DirectLanes { get => CountLanes(DrivingDirectionTypes.Direct); set => SetLanes(value, DrivingDirectionTypes.Direct); }
    public int OncomingLanes { get => CountLanes(DrivingDirectionTypes.Oncoming); set => SetLanes(value, DrivingDirectionTypes.Oncoming); }

    private int Side(DrivingDirectionTypes d) => (d == DrivingDirectionTypes.Direct) == (trafficType == TrafficTypes.RightHandTraffic) ? -1 : 1;
    private int CountLanes(DrivingDirectionTypes d) => laneSections.Count == 0 ? 0 : laneSections[0].Lanes.Count(l => Math.Sign(l.LaneIndex) == Side(d));

    private void SetLanes(int count, DrivingDirectionTypes d)
    {
        count = Math.Max(0, Math.Min(50, count));
        if (count == CountLanes(d)) return;
        int side = Side(d);
        foreach (var section in laneSections)
        {
            int n = section.Lanes.Count(l => Math.Sign(l.LaneIndex) == side);
            for (; n < count; n++) section.Lanes.Insert(side * (n + 1), new Lane { DrivingDirection = d });
            for (; n > count; n--) section.Lanes.Remove(side * n);
            foreach (var l in section.Lanes.Where(l => Math.Sign(l.LaneIndex) == side)) l.DrivingDirection = d;
        }
        OnPropertyChanged(d == DrivingDirectionTypes.Direct ? nameof(DirectLanes) : nameof(OncomingLanes));
        OnPropertyChanged(nameof(PossibleDrivingDirection));
    }

    // --- course of the reference line
    /// <summary>Pose at s on the reference line (heading in rad).</summary>
    public (double X, double Y, double H) PoseAt(double s)
    {
        var seg = segments.GetItemAt(Math.Max(0, Math.Min(Length, s)));
        return seg == null ? (start.X, start.Y, start.Angle / Geo.Deg) : seg.PoseAt(s - seg.S);
    }

    /// <summary>Points (with tangent [°]) of the reference line from startS to endS: every metre and at the segment borders.</summary>
    public ISplineVector[] ReferencelineCoordinatesInRange(double startS, double endS)
    {
        double a = Math.Max(0, Math.Min(startS, endS)), b = Math.Min(Length, Math.Max(startS, endS));
        var stations = new SortedSet<double> { a, b };
        for (double s = Math.Ceiling(a); s < b; s += 1) stations.Add(s);
        foreach (var seg in segments) if (seg.S > a && seg.S < b) stations.Add(seg.S);
        return stations.Where(s => s <= b).Select(s => { var p = PoseAt(s); return (ISplineVector)new SplineVector(p.X, p.Y, p.H * Geo.Deg); }).ToArray();
    }

    /// <summary>The s of the reference line point nearest to the position, or -1 if it is farther than buffer [m] away (buffer &lt;= 0: any distance).</summary>
    public double CalculateLengthOnReferenceLine(ISplineVector position, int buffer)
    {
        var (s, dist) = Nearest(position.X, position.Y);
        return buffer > 0 && dist > buffer ? -1 : s;
    }

    /// <summary>Lateral distance (left positive) of the point from the reference line at s.</summary>
    public double CalculateRelativeCoordinate(IPoint absolutePosition, double s)
    {
        var p = PoseAt(s);
        return -(absolutePosition.X - p.X) * Math.Sin(p.H) + (absolutePosition.Y - p.Y) * Math.Cos(p.H);
    }

    private (double s, double dist) Nearest(double x, double y)
    {
        Func<double, double> d2 = s => { var p = PoseAt(s); return (p.X - x) * (p.X - x) + (p.Y - y) * (p.Y - y); };
        double best = 0, step = 0.5;
        for (double s = 0; s <= Length; s += step) if (d2(s) < d2(best)) best = s;
        if (d2(Length) < d2(best)) best = Length;
        double lo = Math.Max(0, best - step), hi = Math.Min(Length, best + step);
        for (int i = 0; i < 40; i++)
        {
            double m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
            if (d2(m1) < d2(m2)) hi = m2; else lo = m1;
        }
        best = (lo + hi) / 2;
        return (best, Math.Sqrt(d2(best)));
    }

    /// <summary>Closes the road by a spline from its end to its start (same point and heading).</summary>
    public void CloseRoad()
    {
        if (RoadClosed || Length <= 0) return;
        double h = end.Angle / Geo.Deg, dx = start.X - end.X, dy = start.Y - end.Y;
        double lx = Math.Cos(h) * dx + Math.Sin(h) * dy, ly = -Math.Sin(h) * dx + Math.Cos(h) * dy;
        segments.Add(new Spline { RelativeEndVector = new SplineVector(lx, ly, Normalize(start.Angle - end.Angle)) });
    }

    /// <summary>Cuts length [m] off the start: the road then starts where that point was.</summary>
    public void RemoveLengthFromStart(double length)
    {
        if (length <= 0 || length >= Length) return;
        var p = PoseAt(length);
        updating = true;
        Cut(segments, length, true, (seg, ds) => seg.CutStart(ds));
        Cut(laneSections, length, true, null);
        Cut(environmentSections, length, true, null);
        Shift(heights, length);
        Shift(lateralSlopes, length);
        start.X = p.X; start.Y = p.Y; start.Angle = p.H * Geo.Deg;
        updating = false;
        Update();
    }

    /// <summary>Cuts length [m] off the end.</summary>
    public void RemoveLengthFromEnd(double length)
    {
        if (length <= 0 || length >= Length) return;
        double newLength = Length - length;
        updating = true;
        Cut(segments, length, false, (seg, ds) => seg.CutEnd(ds));
        Cut(laneSections, length, false, null);
        Cut(environmentSections, length, false, null);
        foreach (var pt in heights.Where(h => h.S > newLength).ToList()) if (heights.Count > 1) heights.Remove(pt.S);
        foreach (var pt in lateralSlopes.Where(h => h.S > newLength).ToList()) if (lateralSlopes.Count > 1) lateralSlopes.Remove(pt.S);
        updating = false;
        Update();
    }

    private static void Shift<T>(SHandler<T> profile, double length) where T : SPoint, new()
    {
        foreach (var pt in profile.ToList())
            if (pt.S < length && profile.Count > 1) profile.Remove(pt.S); else pt.S = Math.Max(0, pt.S - length);
    }

    /// <summary>Removes length from one end of a chain: whole items first, then shortens the next one.</summary>
    private static void Cut<T>(AppendableItemHandler<T> chain, double length, bool fromStart, Action<T, double> shorten) where T : AppendableItem
    {
        while (chain.Count > 0 && length > 1e-9)
        {
            var item = chain[fromStart ? 0 : chain.Count - 1];
            if (item.Length <= length && chain.Count > 1) { length -= item.Length; chain.Remove(item.Index); continue; }
            if (shorten != null) shorten(item, Math.Min(length, item.Length)); else item.Length = Math.Max(0, item.Length - length);
            break;
        }
    }

    /// <summary>Places the segments one after the other from the start, then updates ends, sections and objects.</summary>
    private void Update()
    {
        if (updating) return;
        updating = true;
        try
        {
            double x = start.X, y = start.Y, h = start.Angle / Geo.Deg, k = 0;
            foreach (var seg in segments) { (x, y, h) = seg.Place(x, y, h, k); k = seg.EndCurvature; }
            double len = Length;
            end.Update(x, y, heights.ValueAt(len, heightInterpolation), h * Geo.Deg, lateralSlopes.ValueAt(len));
            startPoint.UpdatePosition(start.X, start.Y, heights.ValueAt(0, heightInterpolation), start.Angle, SlopeAt(0), lateralSlopes.ValueAt(0));
            endPoint.UpdatePosition(x, y, end.Z, end.Angle, SlopeAt(len), end.Q);
            Fit(laneSections, len, (s, f) => s.InternalFlags = f);
            Fit(environmentSections, len, (s, f) => s.InternalFlags = f);
            startPoint.SetLaneSection(laneSections.FirstOrDefault());
            endPoint.SetLaneSection(laneSections.LastOrDefault());
            foreach (var o in ReadOnlyObjectList.OfType<RoadObject>()) o.UpdateAbsolute();
            foreach (var m in ReadOnlyPositionMarkers.OfType<RoadPositionMarker>()) m.UpdateAbsolute();
        }
        finally { updating = false; }
        OnPropertyChanged(nameof(Length));
        OnPropertyChanged(nameof(RoadClosed));
    }

    private double SlopeAt(double s) => Math.Atan(heights.ValueAt(Math.Min(Length, s + 0.5), heightInterpolation) - heights.ValueAt(Math.Max(0, s - 0.5), heightInterpolation)) * Geo.Deg;

    /// <summary>The last item of a chain is the end section and reaches to the end of the road.</summary>
    private static void Fit<T>(AppendableItemHandler<T> chain, double length, Action<T, AdditionalFlags> flag) where T : AppendableItem
    {
        foreach (var item in chain) flag(item, item.Index == chain.Count - 1 ? AdditionalFlags.IsEndSection : AdditionalFlags.None);
        if (chain.Count > 0) chain[chain.Count - 1].Length = Math.Max(0, length - chain[chain.Count - 1].S);
    }

    private static double Normalize(double a) { a %= 360; return a > 180 ? a - 360 : a < -180 ? a + 360 : a; }

    // --- what RoadNetworkElement leaves to the road
    protected override PositionMarker NewPositionMarker() => new RoadPositionMarker();
    protected override EnvironmentObject NewEnvironmentObject(Guid trafficObjectId, double a, double b) => new RoadObject(trafficObjectId, a, b);
    protected override IShape NewShape() => new RoadShape(this);
    public override void MoveBy(double dx, double dy) { updating = true; start.X += dx; start.Y += dy; updating = false; Update(); }

    public override void RotateAbout(double centerX, double centerY, double angle)
    {
        double a = angle / Geo.Deg, dx = start.X - centerX, dy = start.Y - centerY;
        updating = true;
        start.X = centerX + dx * Math.Cos(a) - dy * Math.Sin(a);
        start.Y = centerY + dx * Math.Sin(a) + dy * Math.Cos(a);
        start.Angle = Normalize(start.Angle + angle);
        updating = false;
        Update();
    }

    public override void ResetIDsAndLaneLinks()
    {
        base.ResetIDsAndLaneLinks();
        foreach (var lane in laneSections.SelectMany(s => s.GetLanes())) lane.ClearLaneLinks();
    }

    // --- change tracking
    private void Wire()
    {
        segments.Owner = laneSections.Owner = environmentSections.Owner = this;
        heights.Owner = lateralSlopes.Owner = this;
        start = new RoadStartParameter(this);
        segments.StartParameter.PropertyChanged += (s, e) => Update();
        segments.CollectionChanged += Segments_CollectionChanged;
        laneSections.CollectionChanged += (s, e) => { Share(laneSections, e); Update(); };
        environmentSections.CollectionChanged += (s, e) => { Share(environmentSections, e); Update(); };
        heights.CollectionChanged += (s, e) => { start.Attach(); Update(); };
        lateralSlopes.CollectionChanged += (s, e) => { start.Attach(); Update(); };
        foreach (var seg in segments) seg.PropertyChanged += Segment_PropertyChanged;
        Update();
    }

    /// <summary>A section added to a chain takes its length (at most half) from its neighbour, so the sections keep covering the road.</summary>
    private void Share<T>(AppendableItemHandler<T> chain, NotifyCollectionChangedEventArgs e) where T : AppendableItem
    {
        int i = e.NewStartingIndex;
        if (updating || e.Action != NotifyCollectionChangedAction.Add || chain.Count < 2) return;
        T item = chain[i], neighbour = chain[i < chain.Count - 1 ? i + 1 : i - 1];
        double l = Math.Min(item.Length, neighbour.Length / 2);
        updating = true;
        neighbour.Length -= l;
        item.Length = l;
        updating = false;
    }

    private void Segments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        foreach (Segment seg in e.OldItems ?? new Segment[0]) seg.PropertyChanged -= Segment_PropertyChanged;
        foreach (Segment seg in e.NewItems ?? new Segment[0]) seg.PropertyChanged += Segment_PropertyChanged;
        Update();
    }

    private void Segment_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName is not (nameof(AppendableItem.S) or nameof(AppendableItem.Index) or nameof(NamedElement.Name))) Update();
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        heights ??= new(); lateralSlopes ??= new(); maps ??= new(); end ??= new();
        Wire();
    }
}

/// <summary>A marked position on a road, by s and d.</summary>
[DataContract]
public class RoadPositionMarker : PositionMarker
{
    [DataMember] private double s, d;

    public Road Road => Owner as Road;
    public double S { get => s; set { if (SetProperty(ref s, value)) UpdateAbsolute(); } }
    public double D { get => d; set { if (SetProperty(ref d, value)) UpdateAbsolute(); } }

    /// <summary>Sets X/Y from S/D on the road's reference line.</summary>
    public void UpdateAbsolute()
    {
        if (Road == null) return;
        var p = Road.PoseAt(s);
        X = p.X - Math.Sin(p.H) * d;
        Y = p.Y + Math.Cos(p.H) * d;
    }
}

/// <summary>A node of a road shape: RelativePosition is (s, d) on the road.</summary>
[DataContract]
public abstract class RoadNode : Node, INode
{
    [DataMember] private Point relativePosition;

    protected RoadNode() => Attach();

    [field: NonSerialized] public event PropertyChangedEventHandler RelativePositionChanged;

    public Point RelativePosition => relativePosition;
    public abstract RoadSectionTypes SectionType { get; }

    /// <summary>The absolute point of (s, d) on the shape's road.</summary>
    public IPoint AbsolutePosition
    {
        get
        {
            var road = (Owner as OwnedElement)?.Owner as Road;
            if (road == null) return new Point(relativePosition.X, relativePosition.Y);
            var p = road.PoseAt(relativePosition.X);
            return new Point(p.X - Math.Sin(p.H) * relativePosition.Y, p.Y + Math.Cos(p.H) * relativePosition.Y);
        }
    }
    public IEnumerable<IPositionExtended> ReadonlyAbsoluteCourse { get { var p = AbsolutePosition; yield return new Position { X = p.X, Y = p.Y }; } }

    private void Attach()
    {
        relativePosition ??= new Point();
        relativePosition.PropertyChanged += (s, e) => RelativePositionChanged?.Invoke(this, e);
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context) => Attach();
}

/// <summary>A shape node joined to the previous one by a straight offset.</summary>
[DataContract]
public class RoadNodeOffset : RoadNode
{
    public override RoadSectionTypes SectionType => RoadSectionTypes.Offset;
}

/// <summary>A shape node joined to the previous one by a smooth offset.</summary>
[DataContract]
public class RoadNodeSmoothOffset : RoadNode
{
    public override RoadSectionTypes SectionType => RoadSectionTypes.SmoothOffset;
}

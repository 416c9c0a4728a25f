// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// the junction: its reference point and orientation, its arms, shapes, objects, markers, maps, V2X controller,
// automatic adaption to the connected roads and the check of its border shape.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

[DataContract]
public class Junction : RoadNetworkElement, IMapPlacement
{
    /// <summary>Distance of new arms from the reference point [m].</summary>
    public const double DefaultRadius = 10;
    [DataMember] private JunctionPosition referencePoint = new();
    [DataMember] private ObservableCollection<IJunctionConnectionPointExtended> connectionPoints = new();
    [DataMember] private bool automaticAdaption = true, v2xEnabled;
    [DataMember] private double laneWidth = 3.5;
    [DataMember] private MapHandler<JunctionMapPoint> maps = new();
    [DataMember] private V2XTrafficLightController trafficLightController;
    private ReadOnlyObservableCollectionWithPublicEvents<IJunctionConnectionPointExtended> readOnlyConnectionPoints;
    private List<List<ISplineVector>> invalidPath = new();
    private bool updating, adapting;

    /// <summary>A junction with three arms (east, north, west) around (0, 0).</summary>
    public Junction() : this(3) { }

    /// <summary>A junction with the given number of arms: three as a T, otherwise evenly spread.</summary>
    public Junction(int arms)
    {
        trafficLightController = new V2XTrafficLightController(this);
        Wire();
        for (int i = 0; i < arms; i++) CreateNewConnectionPointByPolarCoordinates(arms == 3 ? i * 90 : i * 360.0 / arms, DefaultRadius);
    }

    /// <summary>Position (X, Y, Z) and orientation (AngleZ) of the junction; arms, shapes and objects are relative to it.</summary>
    public JunctionPosition ReferencePoint => referencePoint;
    public double Z { get => referencePoint.Z; set => referencePoint.Z = value; }
    public ReadOnlyObservableCollectionWithPublicEvents<IJunctionConnectionPointExtended> JunctionConnectionPoints => readOnlyConnectionPoints ??= new(connectionPoints);
    public override IEnumerable<IConnectionPoint> ConnectionPointsExtended => connectionPoints;
    public IEnumerable<JunctionConnectionPoint> Arms => connectionPoints.OfType<JunctionConnectionPoint>();
    public MapHandler<JunctionMapPoint> Maps => maps;
    public IV2XTrafficLightController TrafficLightController => trafficLightController;

    /// <summary>If true, arms follow the connected roads (lanes, height) whenever something changes.</summary>
    public bool AutomaticAdaption { get => automaticAdaption; set { if (SetProperty(ref automaticAdaption, value) && value) AutomaticallyAdaptJunctionIfNecessary(); } }
    /// <summary>Lane width of new arms [m].</summary>
    public double LaneWidth { get => laneWidth; set => SetProperty(ref laneWidth, value); }
    public bool V2XEnabled { get => v2xEnabled; set => SetProperty(ref v2xEnabled, value); }

    /// <summary>Border paths that cross another border or arm (empty if the junction shape is valid).</summary>
    public List<List<ISplineVector>> InvalidPath => invalidPath;

    // --- coordinates
    public (double X, double Y) ToAbsolute(double x, double y)
    {
        double a = referencePoint.AngleZ / Geo.Deg;
        return (referencePoint.X + x * Math.Cos(a) - y * Math.Sin(a), referencePoint.Y + x * Math.Sin(a) + y * Math.Cos(a));
    }

    public (double X, double Y) ToRelative(double x, double y)
    {
        double a = -referencePoint.AngleZ / Geo.Deg, dx = x - referencePoint.X, dy = y - referencePoint.Y;
        return (dx * Math.Cos(a) - dy * Math.Sin(a), dx * Math.Sin(a) + dy * Math.Cos(a));
    }

    public void MoveReferencePoint(double x, double y)
    {
        referencePoint.Set(x, y, referencePoint.Z, referencePoint.AngleZ);
        ReferencePointEdited(nameof(Position.X));
    }

    public override void MoveBy(double dx, double dy) => MoveReferencePoint(referencePoint.X + dx, referencePoint.Y + dy);

    public override void RotateAbout(double centerX, double centerY, double angle)
    {
        double a = angle / Geo.Deg, dx = referencePoint.X - centerX, dy = referencePoint.Y - centerY;
        referencePoint.Set(centerX + dx * Math.Cos(a) - dy * Math.Sin(a), centerY + dx * Math.Sin(a) + dy * Math.Cos(a), referencePoint.Z, Position.NormalizeAngle(referencePoint.AngleZ + angle));
        ReferencePointEdited(nameof(Position.AngleZ));
    }

    /// <summary>Puts the reference point at the centre of the arms; false if there are no arms.</summary>
    public bool FindValidReferencePoint()
    {
        var arms = Arms.ToList();
        if (arms.Count == 0) return false;
        double cx = arms.Average(c => c.AbsolutePosition.X), cy = arms.Average(c => c.AbsolutePosition.Y);
        var abs = arms.Select(c => (c, c.AbsolutePosition.X, c.AbsolutePosition.Y, c.AbsolutePosition.AngleZ)).ToList();
        referencePoint.Set(cx, cy, referencePoint.Z, referencePoint.AngleZ);
        foreach (var (c, x, y, angle) in abs)
        {
            var (rx, ry) = ToRelative(x, y);
            c.RelativePosition.Set(rx, ry, c.RelativePosition.Z, Position.NormalizeAngle(angle - referencePoint.AngleZ));
        }
        ReferencePointEdited(nameof(Position.X));
        return true;
    }

    // --- arms
    public IJunctionConnectionPointExtended CreateNewConnectionPoint()
    {
        var phis = Arms.Select(c => c.RelativePosition.Phi).OrderBy(p => p).ToList();
        double phi = 0;
        if (phis.Count == 1) phi = phis[0] + 180;
        else if (phis.Count > 1)
        {   // middle of the widest gap between neighbouring arms
            double best = -1;
            for (int i = 0; i < phis.Count; i++)
            {
                double from = phis[i], gap = (i + 1 < phis.Count ? phis[i + 1] : phis[0] + 360) - from;
                if (gap > best) { best = gap; phi = from + gap / 2; }
            }
        }
        return CreateNewConnectionPointByPolarCoordinates(Position.NormalizeAngle(phi), DefaultRadius);
    }

    public IJunctionConnectionPointExtended CreateNewConnectionPointByPolarCoordinates(double phi, double radius)
    {
        var cp = new JunctionConnectionPoint(this, laneWidth);
        double a = phi / Geo.Deg;
        cp.RelativePosition.Set(radius * Math.Cos(a), radius * Math.Sin(a), 0, Position.NormalizeAngle(phi));
        return Add(cp);
    }

    public IJunctionConnectionPointExtended CreateNewConnectionPointByAbsoluteCoordinates(double x, double y)
    {
        var (rx, ry) = ToRelative(x, y);
        return CreateNewConnectionPointByPolarCoordinates(Math.Atan2(ry, rx) * Geo.Deg, Math.Sqrt(rx * rx + ry * ry));
    }

    /// <summary>Adds a copy of the arm (position, lanes, border settings) to this junction.</summary>
    public IJunctionConnectionPointExtended AddConnectionPoint(JunctionConnectionPoint template)
    {
        if (template == null) return null;
        var cp = new JunctionConnectionPoint(this, laneWidth);
        var r = template.RelativePosition;
        cp.RelativePosition.Set(r.X, r.Y, r.Z, r.AngleZ);
        ((LaneSection)cp.LaneSection).CopyFrom((LaneSection)template.LaneSection);
        cp.BorderType = template.BorderType; cp.LineType = template.LineType; cp.SceneryType = template.SceneryType;
        cp.LocalSceneryOffset = template.LocalSceneryOffset; cp.NextSceneryOffset = template.NextSceneryOffset;
        return Add(cp);
    }

    private JunctionConnectionPoint Add(JunctionConnectionPoint cp)
    {
        int index = connectionPoints.OfType<JunctionConnectionPoint>().Count(c => c.RelativePosition.Phi <= cp.RelativePosition.Phi);
        connectionPoints.Insert(index, cp);
        cp.UpdateAbsolute();
        ArmMoved();
        return cp;
    }

    /// <summary>Removes the arm (disconnecting it); a junction keeps at least two arms.</summary>
    public bool DeleteConnectionPoint(JunctionConnectionPoint cp)
    {
        if (cp == null || connectionPoints.Count <= 2 || !connectionPoints.Contains(cp)) return false;
        cp.Disconnect();
        connectionPoints.Remove(cp);
        cp.IsRemoved = true;
        ArmMoved();
        return true;
    }

    /// <summary>The next arm counter-clockwise (by Phi).</summary>
    public JunctionConnectionPoint NextOf(JunctionConnectionPoint cp)
    {
        var sorted = Arms.OrderBy(c => c.RelativePosition.Phi).ToList();
        int i = sorted.IndexOf(cp);
        return i < 0 || sorted.Count < 2 ? null : sorted[(i + 1) % sorted.Count];
    }

    /// <summary>Disconnects all arms.</summary>
    public void Disconnect()
    {
        foreach (var cp in Arms.ToList()) cp.Disconnect();
        RaiseAllOperationsFinished();
    }

    // --- adaption
    /// <summary>Takes lanes and heights of the connected roads over into the arms.</summary>
    public void ExplicitAdaptJunctionProperties()
    {
        foreach (var cp in Arms.Where(c => c.IsConnected).ToList()) cp.AdaptFromCounterpart();
        RaiseAllOperationsFinished();
    }

    /// <summary>Adapts the arms if automatic adaption is on and a connection is invalid (not again while adapting).</summary>
    public void AutomaticallyAdaptJunctionIfNecessary()
    {
        if (adapting || !automaticAdaption || !Arms.Any(c => c.IsConnected && !c.IsValid)) return;
        adapting = true;
        try { ExplicitAdaptJunctionProperties(); }
        finally { adapting = false; }
    }

    // --- shape check
    /// <summary>Recomputes InvalidPath: border paths that cross another border or an arm's cross-section.</summary>
    public void CheckJunctionShape()
    {
        var arms = Arms.ToList();
        var borders = arms.Select(c => c.BorderPath.AbsoluteXYCoordinates).ToList();
        var sections = arms.Select(c => new List<SplineVector> { new(c.LeftPosition.X, c.LeftPosition.Y, 0), new(c.RightPosition.X, c.RightPosition.Y, 0) }).ToList();
        var invalid = new List<List<ISplineVector>>();
        for (int i = 0; i < borders.Count; i++)
        {   // a border is invalid if it crosses another border or an arm, or if its two arms overlap
            int next = arms.IndexOf(arms[i].Next);
            if (borders.Where((b, j) => j != i).Concat(sections).Any(other => Crosses(borders[i], other)) || (next >= 0 && next != i && Crosses(sections[i], sections[next])))
                invalid.Add(borders[i].Cast<ISplineVector>().ToList());
        }
        bool changed = invalid.Count != invalidPath.Count || invalid.Zip(invalidPath, (a, b) => !a.SequenceEqual(b)).Any(x => x);
        invalidPath = invalid;
        if (changed) OnPropertyChanged(nameof(InvalidPath));
    }

    private static bool Crosses(List<SplineVector> a, List<SplineVector> b)
    {
        for (int i = 1; i < a.Count; i++)
            for (int j = 1; j < b.Count; j++)
                if (SegmentsCross(a[i - 1], a[i], b[j - 1], b[j])) return true;
        return false;
    }

    // proper crossing of two segments (touching end points does not count)
    private static bool SegmentsCross(SplineVector p1, SplineVector p2, SplineVector q1, SplineVector q2)
    {
        static double Cross(SplineVector o, SplineVector a, SplineVector b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
        double d1 = Cross(q1, q2, p1), d2 = Cross(q1, q2, p2), d3 = Cross(p1, p2, q1), d4 = Cross(p1, p2, q2);
        const double eps = 1e-9;
        return ((d1 > eps && d2 < -eps) || (d1 < -eps && d2 > eps)) && ((d3 > eps && d4 < -eps) || (d3 < -eps && d4 > eps));
    }

    /// <summary>Called when an arm moved or changed: rebuilds the borders and checks the shape.</summary>
    internal void ArmMoved()
    {
        UpdateBorders();
        RaiseAllOperationsFinished();
    }

    internal void UpdateBorders()
    {
        if (updating) return;
        updating = true;
        try { foreach (var cp in Arms) cp.UpdatePaths(); CheckJunctionShape(); }
        finally { updating = false; }
    }

    private void ReferencePointEdited(string name)
    {
        updating = true;
        try { foreach (var cp in Arms) cp.UpdateAbsolute(); }
        finally { updating = false; }
        foreach (var n in ReadOnlyShapeList.OfType<JunctionShape>()) n.ReferenceMoved();
        foreach (var o in ReadOnlyObjectList.OfType<JunctionObject>()) o.ReferenceMoved();
        foreach (var m in ReadOnlyPositionMarkers.OfType<JunctionPositionMarker>()) m.ReferenceMoved();
        maps.UpdatePlacement();
        ArmMoved();
        OnPropertyChanged(nameof(ReferencePoint));
    }

    // --- what the element creates
    protected override PositionMarker NewPositionMarker() => new JunctionPositionMarker();
    protected override EnvironmentObject NewEnvironmentObject(Guid trafficObjectId, double x, double y)
    {
        var (rx, ry) = ToRelative(x, y);
        return new JunctionObject { TrafficObjectGuid = trafficObjectId, Owner = this, RelativeX = rx, RelativeY = ry };
    }
    protected override IShape NewShape() => new JunctionShape(this);

    public override IShape AddShape(IShape shape)
    {
        if (shape is Shape s && s is not JunctionShape) shape = JunctionShape.From(this, s);
        if (shape is JunctionShape j)
        {
            j.Owner = this;
            j.ReferenceMoved(); // the nodes of a shape made elsewhere (import, copy) are placed relative to this junction
        }
        return base.AddShape(shape);
    }

    public override void ResetIDsAndLaneLinks()
    {
        base.ResetIDsAndLaneLinks();
        foreach (var cp in Arms) cp.UpdateAbsolute();
    }

    private void Wire()
    {
        referencePoint.Edited = ReferencePointEdited;
        foreach (var cp in Arms) cp.Owner = this;
        trafficLightController.AttachOwner(this);
        maps.Placement = this;
    }

    // surface maps start relative to the reference point (Rho relative to its heading)
    void IMapPlacement.ToAbsolute(MapPoint relative, MapPoint absolute)
    {
        var (x, y) = ToAbsolute(relative.X, relative.Y);
        absolute.X = x; absolute.Y = y;
        if (relative is JunctionMapPoint r && absolute is JunctionMapPoint a) a.Rho = Position.NormalizeAngle(r.Rho + referencePoint.AngleZ);
    }

    void IMapPlacement.ToRelative(MapPoint absolute, MapPoint relative)
    {
        var (x, y) = ToRelative(absolute.X, absolute.Y);
        relative.X = x; relative.Y = y;
        if (relative is JunctionMapPoint r && absolute is JunctionMapPoint a) r.Rho = Position.NormalizeAngle(a.Rho - referencePoint.AngleZ);
    }

    [OnDeserialized]
    private void OnDeserializedJunction(StreamingContext c)
    {
        invalidPath = new();
        Wire();
        foreach (var cp in Arms) cp.UpdateAbsolute();
        foreach (var s in ReadOnlyShapeList.OfType<JunctionShape>())
        {
            s.Owner = this;
            foreach (var n in s.Nodes.OfType<JunctionNode>()) n.Owner = s;
            s.ReferenceMoved(); // absolute node positions are not stored
        }
        UpdateBorders();
    }
}

// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// junction positions and the arms (connection points) of a junction with their lanes, borders and sceneries.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>A position in or of a junction; its owner learns of every edit through Edited.</summary>
[DataContract]
public class JunctionPosition : Position
{
    internal Action<string> Edited;

    public JunctionPosition() { }

    public override double X { get => base.X; set { base.X = value; Edited?.Invoke(nameof(X)); } }
    public override double Y { get => base.Y; set { base.Y = value; Edited?.Invoke(nameof(Y)); } }
    public override double Z { get => base.Z; set { base.Z = value; Edited?.Invoke(nameof(Z)); } }
    public override double AngleZ { get => base.AngleZ; set { base.AngleZ = value; Edited?.Invoke(nameof(AngleZ)); } }

    /// <summary>Sets the values without calling Edited (PropertyChanged is still raised).</summary>
    internal void Set(double x, double y, double z, double angleZ)
    {
        var e = Edited; Edited = null;
        try { X = x; Y = y; Z = z; AngleZ = angleZ; } finally { Edited = e; }
    }
}

/// <summary>Position of a junction arm relative to the junction reference point, Cartesian (X, Y) or polar (Phi [°], Radius).</summary>
[DataContract]
public class JunctionConnectionPointPosition : JunctionPosition
{
    public override double X { get => base.X; set { base.X = value; PolarChanged(); } }
    public override double Y { get => base.Y; set { base.Y = value; PolarChanged(); } }

    /// <summary>Direction of the arm from the reference point [°]; setting it also turns the arm's heading to it.</summary>
    public double Phi
    {
        get => Math.Atan2(Y, X) * Geo.Deg;
        set { double r = Radius, a = value / Geo.Deg; X = r * Math.Cos(a); Y = r * Math.Sin(a); AngleZ = Position.NormalizeAngle(value); }
    }

    /// <summary>Distance of the arm from the reference point [m].</summary>
    public double Radius
    {
        get => Math.Sqrt(X * X + Y * Y);
        set { double a = Phi / Geo.Deg; X = value * Math.Cos(a); Y = value * Math.Sin(a); }
    }

    private void PolarChanged() { OnPropertyChanged(nameof(Phi)); OnPropertyChanged(nameof(Radius)); }
}

/// <summary>A course of points (border or line of a junction arm).</summary>
public class JunctionPath
{
    public List<SplineVector> AbsoluteXYCoordinates { get; } = new();
}

/// <summary>An arm of a junction: where a road is connected, with its lane section, and the border to the next arm.</summary>
[DataContract]
public class JunctionConnectionPoint : ConnectionPoint, IJunctionConnectionPointExtended, IConnectionPoint
{
    /// <summary>Distance of the outer line from the border [m].</summary>
    public const double LineMargin = 0.2;
    [DataMember] private JunctionConnectionPointPosition relative = new();
    [DataMember] private LaneSection laneSection;
    [DataMember] private EnvironmentSection scenery = new ESEmpty();
    [DataMember] private ILineProperty line = new LineProperty();
    [DataMember] private double localSceneryOffset, nextSceneryOffset;
    [DataMember] private JunctionPosition absolute = new();
    private JunctionPosition left = new(), right = new();
    private JunctionPath borderPath = new(), linePath = new();

    public JunctionConnectionPoint(Junction owner, double laneWidth = 3.5) : base(owner)
    {
        laneSection = new LaneSection { Owner = owner };
        laneSection.Lanes.Insert(1, new Lane { Width = laneWidth });
        laneSection.Lanes.Insert(-1, new Lane { Width = laneWidth });
        LineType = LineTypes.Solid;
        Wire();
    }

    public Junction Junction => Owner as Junction;
    public override Position AbsolutePosition => absolute;
    /// <summary>The heading points out of the junction.</summary>
    public override int Orientation => 1;
    public override ILaneSection LaneSection => laneSection;
    public JunctionConnectionPointPosition RelativePosition => relative;
    /// <summary>Left and right edge of the arm's lanes (looking out of the junction).</summary>
    public JunctionPosition LeftPosition => left;
    public JunctionPosition RightPosition => right;
    /// <summary>The connected road end (typed, so its owner's name can be read).</summary>
    public new ConnectionPoint CounterPart => (ConnectionPoint)base.CounterPart;
    /// <summary>The next arm counter-clockwise.</summary>
    public JunctionConnectionPoint Next => Junction?.NextOf(this);
    /// <summary>Border from this arm's left edge to the next arm's right edge, and its outer line.</summary>
    public JunctionPath BorderPath => borderPath;
    public JunctionPath LinePath => linePath;
    public EnvironmentSection Scenery => scenery;

    public ILineProperty Line { get => line; set { if (value != null && SetProperty(ref line, value)) base.LineType = (value as LineProperty)?.LineType ?? LineType; } }
    public double LocalSceneryOffset { get => localSceneryOffset; set => SetProperty(ref localSceneryOffset, value); }
    public double NextSceneryOffset { get => nextSceneryOffset; set => SetProperty(ref nextSceneryOffset, value); }

    public override LineTypes LineType
    {
        get => base.LineType;
        set { if (value == base.LineType) return; if (line is LineProperty lp) lp.LineType = value; base.LineType = value; }
    }

    public override JunctionConnectionPointSceneryTypes SceneryType
    {
        get => base.SceneryType;
        set
        {
            if (value == base.SceneryType) return;
            scenery = value switch { JunctionConnectionPointSceneryTypes.Batter => new ESBatter(), JunctionConnectionPointSceneryTypes.Bridge => new ESBridge(), _ => new ESEmpty() };
            OnPropertyChanged(nameof(Scenery));
            base.SceneryType = value;
        }
    }

    public override BorderTypes BorderType
    {
        get => base.BorderType;
        set { if (value == base.BorderType) return; base.BorderType = value; Junction?.UpdateBorders(); }
    }

    /// <summary>An arm whose connection became invalid follows the road if the junction adapts automatically.</summary>
    protected override void OnPropertyChanged(string propertyName = null)
    {
        base.OnPropertyChanged(propertyName);
        if (propertyName == nameof(Violation) && !IsValid) Junction?.AutomaticallyAdaptJunctionIfNecessary();
    }

    /// <summary>Moves the arm onto the connected road end and takes its height, slopes and lanes (number, widths, directions) over.</summary>
    public override bool AdaptFromCounterpart()
    {
        if (CounterPart is not ConnectionPoint other) return false;
        var q = other.AbsolutePosition;
        absolute.Set(q.ReadOnlyX, q.ReadOnlyY, q.Z, Position.NormalizeAngle(other.OutwardAngle + 180));
        if (other.LaneSection is LaneSection lanes)
        {
            // a road end looks into the junction: its left lanes are the arm's right lanes (mirrored before they are
            // inserted, so that listeners of the lane list see each lane under its final index)
            if (other.Orientation > 0) CopyMirrored(lanes);
            else laneSection.CopyFrom(lanes);
            Wire();
        }
        base.AdaptFromCounterpart();
        SetRelativeFromAbsolute();
        return true;
    }

    /// <summary>Takes the lanes of a section seen from its other end: indices, directions, borders and center lines swap sides.</summary>
    private void CopyMirrored(LaneSection source)
    {
        static DrivingDirectionTypes Flip(DrivingDirectionTypes d) => d == DrivingDirectionTypes.Direct ? DrivingDirectionTypes.Oncoming
            : d == DrivingDirectionTypes.Oncoming ? DrivingDirectionTypes.Direct : d;
        laneSection.Name = source.Name; laneSection.Length = source.Length; laneSection.TransitionLength = source.TransitionLength;
        laneSection.LeftBorderWidth = source.RightBorderWidth; laneSection.RightBorderWidth = source.LeftBorderWidth;
        laneSection.OffsetReferenceLine = -source.OffsetReferenceLine;
        if (laneSection.CenterLane is CenterLane center && source.CenterLane is CenterLane sourceCenter)
        {
            center.CopyFrom(sourceCenter);
            center.DrivingDirection = Flip(sourceCenter.DrivingDirection);
            center.LeftLineType = sourceCenter.RightLineType; center.RightLineType = sourceCenter.LeftLineType;
            center.LeftLine.CopyFrom(sourceCenter.RightLine as LineProperty); center.RightLine.CopyFrom(sourceCenter.LeftLine as LineProperty);
        }
        laneSection.Lanes.Clear();
        foreach (var l in source.Lanes.ToList())
        {
            var lane = new Lane();
            lane.CopyFrom(l);
            lane.DrivingDirection = Flip(l.DrivingDirection);
            laneSection.Lanes.Insert(-l.LaneIndex, lane);
        }
    }

    /// <summary>Left/right extent of the lanes from the reference line [m].</summary>
    public double LeftWidth => laneSection.GetLaneList().OfType<BasicLane>().Where(l => l.LaneIndex > 0).Sum(l => l.Width) + CenterWidth / 2;
    public double RightWidth => laneSection.GetLaneList().OfType<BasicLane>().Where(l => l.LaneIndex < 0).Sum(l => l.Width) + CenterWidth / 2;
    private double CenterWidth => (laneSection.CenterLane as BasicLane)?.Width ?? 0;

    /// <summary>Recomputes the absolute position from the relative one and the junction's reference point.</summary>
    internal void UpdateAbsolute()
    {
        var j = Junction;
        if (j == null) return;
        var (x, y) = j.ToAbsolute(relative.X, relative.Y);
        absolute.Set(x, y, j.ReferencePoint.Z + relative.Z, Position.NormalizeAngle(relative.AngleZ + j.ReferencePoint.AngleZ));
        UpdateEdges();
    }

    private void SetRelativeFromAbsolute()
    {
        var j = Junction;
        if (j == null) return;
        var (x, y) = j.ToRelative(absolute.X, absolute.Y);
        relative.Set(x, y, absolute.Z - j.ReferencePoint.Z, Position.NormalizeAngle(absolute.AngleZ - j.ReferencePoint.AngleZ));
        UpdateAbsolute();
        j.ArmMoved();
    }

    private void UpdateEdges()
    {
        double a = absolute.AngleZ / Geo.Deg, nx = -Math.Sin(a), ny = Math.Cos(a);
        left.Set(absolute.X + nx * LeftWidth, absolute.Y + ny * LeftWidth, absolute.Z, absolute.AngleZ);
        right.Set(absolute.X - nx * RightWidth, absolute.Y - ny * RightWidth, absolute.Z, absolute.AngleZ);
        PositionChanged();
        Junction?.UpdateBorders();
    }

    /// <summary>Rebuilds border and line path towards the next arm (straight or as a spline tangent to both arms).</summary>
    internal void UpdatePaths()
    {
        var next = Next;
        borderPath.AbsoluteXYCoordinates.Clear();
        linePath.AbsoluteXYCoordinates.Clear();
        if (next != null && next != this)
        {
            var p0 = (X: left.X, Y: left.Y); var p1 = (X: next.right.X, Y: next.right.Y);
            double chord = Math.Sqrt(Math.Pow(p1.X - p0.X, 2) + Math.Pow(p1.Y - p0.Y, 2));
            double a0 = (absolute.AngleZ + 180) / Geo.Deg, a1 = next.absolute.AngleZ / Geo.Deg;
            int steps = BorderType == BorderTypes.Spline ? 16 : 1;
            for (int i = 0; i <= steps; i++)
            {
                double t = (double)i / steps, x, y, dx, dy;
                if (steps == 1) { x = p0.X + t * (p1.X - p0.X); y = p0.Y + t * (p1.Y - p0.Y); dx = p1.X - p0.X; dy = p1.Y - p0.Y; }
                else
                {   // cubic Hermite curve, tangents of chord length along the arm headings
                    double h00 = 2 * t * t * t - 3 * t * t + 1, h10 = t * t * t - 2 * t * t + t, h01 = -2 * t * t * t + 3 * t * t, h11 = t * t * t - t * t;
                    double m0x = chord * Math.Cos(a0), m0y = chord * Math.Sin(a0), m1x = chord * Math.Cos(a1), m1y = chord * Math.Sin(a1);
                    x = h00 * p0.X + h10 * m0x + h01 * p1.X + h11 * m1x; y = h00 * p0.Y + h10 * m0y + h01 * p1.Y + h11 * m1y;
                    double d00 = 6 * t * t - 6 * t, d10 = 3 * t * t - 4 * t + 1, d01 = -6 * t * t + 6 * t, d11 = 3 * t * t - 2 * t;
                    dx = d00 * p0.X + d10 * m0x + d01 * p1.X + d11 * m1x; dy = d00 * p0.Y + d10 * m0y + d01 * p1.Y + d11 * m1y;
                }
                double len = Math.Max(1e-9, Math.Sqrt(dx * dx + dy * dy)), tangent = Math.Atan2(dy, dx) * Geo.Deg;
                borderPath.AbsoluteXYCoordinates.Add(new SplineVector(x, y, tangent));
                linePath.AbsoluteXYCoordinates.Add(new SplineVector(x - LineMargin * dy / len, y + LineMargin * dx / len, tangent));
            }
        }
        OnPropertyChanged(nameof(BorderPath));
        OnPropertyChanged(nameof(LinePath));
    }

    private void Wire()
    {
        relative.Edited = _ => { UpdateAbsolute(); Junction?.ArmMoved(); };
        absolute.Edited = _ => SetRelativeFromAbsolute();
        laneSection.Lanes.CollectionChanged -= Lanes_CollectionChanged;
        laneSection.Lanes.CollectionChanged += Lanes_CollectionChanged;
        foreach (var lane in laneSection.GetLaneList().OfType<INotifyPropertyChanged>()) { lane.PropertyChanged -= Lane_PropertyChanged; lane.PropertyChanged += Lane_PropertyChanged; }
    }

    private void Lanes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) { Wire(); UpdateEdges(); }
    private void Lane_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(BasicLane.Width)) UpdateEdges();
        else if (e.PropertyName == nameof(BasicLane.DrivingDirection)) PositionChanged(); // the lanes are part of the connection check
    }

    [OnDeserialized]
    private void OnDeserializedJcp(StreamingContext c)
    {
        absolute ??= new(); left = new(); right = new(); borderPath = new(); linePath = new();
        Wire();
    }
}

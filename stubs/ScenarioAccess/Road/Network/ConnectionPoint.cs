// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// connection points of roads and junctions, how two of them are joined and checked, and the road end parameter.
using System;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>An end of a road or an arm of a junction where another element can be connected.</summary>
[DataContract]
public abstract class ConnectionPoint : PropertyReferenceContainer, IConnectionPoint
{
    /// <summary>Heights/slopes closer than this count as equal.</summary>
    public const double Tolerance = 1e-3;
    [DataMember] private ConnectionPoint counterPart;
    private object wrapper;
    [DataMember] private ConnectionPointViolationTypes violation;
    [DataMember] private LineTypes lineType;
    [DataMember] private JunctionConnectionPointSceneryTypes sceneryType;
    [DataMember] private BorderTypes borderType;

    protected ConnectionPoint(RoadNetworkElement owner) => Owner = owner;

    /// <summary>The road or junction the point belongs to (not serialized; the owner sets it again).</summary>
    public RoadNetworkElement Owner { get; set; }
    object IConnectionPoint.Owner => Owner;

    /// <summary>The view model wrapping this point.</summary>
    public object Wrapper { get => wrapper; set => wrapper = value; }

    /// <summary>Absolute position, heading (AngleZ) and slopes of the point.</summary>
    public abstract Position AbsolutePosition { get; }
    public IPositionExtended AbsolutePositionExtended => AbsolutePosition;

    /// <summary>-1: AngleZ points into the element (road start), +1: AngleZ points out of it.</summary>
    public abstract int Orientation { get; }

    /// <summary>Heading [°] pointing away from the element.</summary>
    public double OutwardAngle => NetMath.Normalize(AbsolutePosition.AngleZ + (Orientation < 0 ? 180 : 0));

    public virtual ILaneSection LaneSection => null;
    public virtual ILaneSection CurrentLaneSection => LaneSection;

    public IConnectionPoint CounterPart => counterPart;
    public bool IsConnected => counterPart != null;
    public ConnectionPointViolationTypes Violation => violation;
    public bool IsValid => violation == ConnectionPointViolationTypes.None;

    // junction border settings (used by junction connection points)
    public virtual LineTypes LineType { get => lineType; set => SetProperty(ref lineType, value); }
    public virtual JunctionConnectionPointSceneryTypes SceneryType { get => sceneryType; set => SetProperty(ref sceneryType, value); }
    public virtual BorderTypes BorderType { get => borderType; set => SetProperty(ref borderType, value); }

    /// <summary>Distance [m] between this point and another.</summary>
    public double DistanceTo(ConnectionPoint other) =>
        Math.Sqrt(Math.Pow(AbsolutePosition.ReadOnlyX - other.AbsolutePosition.ReadOnlyX, 2) + Math.Pow(AbsolutePosition.ReadOnlyY - other.AbsolutePosition.ReadOnlyY, 2));

    /// <summary>True if both points face each other (outward headings opposite within maxDeviation [°]).</summary>
    public bool FacesTowards(ConnectionPoint other, double maxDeviation = 1.0) =>
        Math.Abs(NetMath.Normalize(OutwardAngle - other.OutwardAngle - 180)) <= maxDeviation;

    /// <summary>Joins this point and other (both sides), releasing earlier partners.</summary>
    public void Connect(ConnectionPoint other)
    {
        if (other == null || other == this || other == counterPart) return;
        counterPart?.Disconnect();
        other.counterPart?.Disconnect();
        counterPart = other;
        other.counterPart = this;
        other.ConnectionChanged();
        ConnectionChanged();
    }

    public void Disconnect()
    {
        var other = counterPart;
        if (other == null) return;
        counterPart = null;
        if (other.counterPart == this) { other.counterPart = null; other.ConnectionChanged(); }
        ConnectionChanged();
    }

    /// <summary>Forgets the partner without touching it (copies of elements).</summary>
    internal void ResetConnection()
    {
        counterPart = null;
        violation = ConnectionPointViolationTypes.None;
    }

    /// <summary>Moves/turns the owner so this point meets counterPart, then connects.</summary>
    public virtual void MoveAndConnect(IConnectionPoint counterPart)
    {
        if (counterPart is not ConnectionPoint other || Owner == null) return;
        var p = other.AbsolutePosition;
        double outward = NetMath.Normalize(other.OutwardAngle + 180);
        Owner.PlaceConnectionPoint(this, p.ReadOnlyX, p.ReadOnlyY, NetMath.Normalize(outward - (Orientation < 0 ? 180 : 0)));
        Connect(other);
        Owner.RaiseAllOperationsFinished();
    }

    /// <summary>Moves the owner onto counterPart, takes over its height and slopes, then connects.</summary>
    public virtual void ModifyAndConnect(IConnectionPoint counterPart)
    {
        MoveAndConnect(counterPart);
        AdaptFromCounterpart();
    }

    /// <summary>Takes height and slopes over from the partner.</summary>
    public virtual bool AdaptFromCounterpart()
    {
        if (counterPart == null) return false;
        var p = AbsolutePosition; var q = counterPart.AbsolutePosition;
        int sign = -Orientation * counterPart.Orientation;
        p.Z = q.Z;
        p.HeightSlope = sign * q.HeightSlope;
        p.LateralSlope = sign * q.LateralSlope;
        PositionChanged();
        return true;
    }

    /// <summary>Recomputes Violation from the data of both points.</summary>
    public virtual void CheckConnection()
    {
        var v = ConnectionPointViolationTypes.None;
        var other = counterPart;
        if (other != null)
        {
            var p = AbsolutePosition; var q = other.AbsolutePosition;
            int sign = -Orientation * other.Orientation; // +1: both look the same way along the road course
            if (Owner is not Road && other.Owner is not Road) v |= ConnectionPointViolationTypes.TwoJunctionsConnected;
            if (Math.Abs(p.Z - q.Z) > Tolerance) v |= ConnectionPointViolationTypes.Height;
            if (Math.Abs(p.HeightSlope - sign * q.HeightSlope) > Tolerance) v |= ConnectionPointViolationTypes.HeightSlope;
            if (Math.Abs(p.LateralSlope - sign * q.LateralSlope) > Tolerance) v |= ConnectionPointViolationTypes.LateralSlope;
            var mine = LaneSection?.GetLaneList()?.ToList();
            var theirs = other.LaneSection?.GetLaneList()?.ToList();
            if (mine != null && theirs != null)
            {
                if (mine.Count != theirs.Count) v |= ConnectionPointViolationTypes.NumberOfLanes;
                else if (mine.Any(l => !theirs.Any(t => t.LaneIndex == sign * l.LaneIndex && SameDirection(l.DrivingDirection, t.DrivingDirection, sign))))
                    v |= ConnectionPointViolationTypes.Lane;
            }
        }
        if (v == violation) return;
        violation = v;
        OnPropertyChanged(nameof(Violation));
        OnPropertyChanged(nameof(IsValid));
    }

    /// <summary>Lane directions match (seen from the other side when sign &lt; 0); an unspecified direction fits any.</summary>
    private static bool SameDirection(DrivingDirectionTypes a, DrivingDirectionTypes b, int sign)
    {
        if (a == DrivingDirectionTypes.Unspecified || b == DrivingDirectionTypes.Unspecified) return true;
        if (sign > 0 || a == DrivingDirectionTypes.Both) return a == b;
        return b == (a == DrivingDirectionTypes.Direct ? DrivingDirectionTypes.Oncoming : DrivingDirectionTypes.Direct);
    }

    private void ConnectionChanged()
    {
        OnPropertyChanged(nameof(CounterPart));
        OnPropertyChanged(nameof(IsConnected));
        CheckConnection();
    }

    /// <summary>Call when the point's position changed: rechecks both sides.</summary>
    protected internal void PositionChanged()
    {
        CheckConnection();
        counterPart?.CheckConnection();
    }

    public override string ToString() => $"{Owner?.Name} ({GetType().Name} {AbsolutePosition.ReadOnlyX:0.##}/{AbsolutePosition.ReadOnlyY:0.##})";
}

/// <summary>The start or end of a road.</summary>
[DataContract]
public class RoadConnectionPoint : ConnectionPoint, IRoadConnectionPoint
{
    [DataMember] private RoadConnectionPointPosition position;
    private ILaneSection laneSection;

    public RoadConnectionPoint(RoadNetworkElement road, RoadConnectionPointPositionTypes location) : base(road) =>
        position = new RoadConnectionPointPosition(location);

    public RoadConnectionPointPositionTypes Location => position.Location;
    public override Position AbsolutePosition => position;
    public override int Orientation => Location == RoadConnectionPointPositionTypes.Start ? -1 : 1;
    public override ILaneSection LaneSection => laneSection;

    /// <summary>The other end of the same road.</summary>
    public RoadConnectionPoint OtherEnd => Owner?.ConnectionPointsExtended.OfType<RoadConnectionPoint>().FirstOrDefault(c => c != this);

    /// <summary>Sets the point from the road course: angleZ is the road heading along s [°].</summary>
    public void UpdatePosition(double x, double y, double z, double angleZ, double heightSlope, double lateralSlope)
    {
        position.Set(x, y, z, angleZ, heightSlope, lateralSlope);
        PositionChanged();
    }

    /// <summary>Sets the lane section at this end.</summary>
    public void SetLaneSection(ILaneSection section)
    {
        if (laneSection == section) return;
        if (laneSection is LaneSection old) old.PropertyChanged -= LaneSection_PropertyChanged;
        laneSection = section;
        if (laneSection is LaneSection added) added.PropertyChanged += LaneSection_PropertyChanged;
        OnPropertyChanged(nameof(CurrentLaneSection));
        PositionChanged();
    }

    // lanes added, removed or turned (the section reports them as a change of its possible driving direction): recheck the connection
    private void LaneSection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Data.Road.LaneSection.PossibleDrivingDirection)) PositionChanged();
    }
}

/// <summary>Position of a road connection point, knowing whether it is the start or the end.</summary>
[DataContract]
public class RoadConnectionPointPosition : Position
{
    [DataMember] private RoadConnectionPointPositionTypes location;
    public RoadConnectionPointPosition(RoadConnectionPointPositionTypes location) => this.location = location;
    public RoadConnectionPointPositionTypes Location => location;

    internal void Set(double x, double y, double z, double angleZ, double heightSlope, double lateralSlope)
    {
        X = x; Y = y; Z = z; AngleZ = angleZ; HeightSlope = heightSlope; LateralSlope = lateralSlope;
    }
}

/// <summary>Where a road ends (computed by the road from its course).</summary>
[DataContract]
public class RoadEndParameter : PropertyReferenceContainer
{
    [DataMember] private double x, y, z, angle, q;
    public double X => x;
    public double Y => y;
    public double Z => z;
    /// <summary>Heading at the end [°].</summary>
    public double Angle => angle;
    /// <summary>Lateral slope angle at the end [°].</summary>
    public double Q => q;

    /// <summary>Called by the road when its course changed.</summary>
    public void Update(double x, double y, double z, double angle, double q)
    {
        SetProperty(ref this.x, x, nameof(X)); SetProperty(ref this.y, y, nameof(Y)); SetProperty(ref this.z, z, nameof(Z));
        SetProperty(ref this.angle, angle, nameof(Angle)); SetProperty(ref this.q, q, nameof(Q));
    }
}

internal static class NetMath
{
    /// <summary>Angle in (-180, 180].</summary>
    public static double Normalize(double a)
    {
        a %= 360;
        if (a > 180) a -= 360;
        if (a <= -180) a += 360;
        return a;
    }
}

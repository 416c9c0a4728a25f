// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// points and positions (angles in degrees, counter-clockwise).
using System;
using System.Globalization;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

[DataContract]
public class Point : PropertyReferenceContainer, IPoint
{
    [DataMember] private double x;
    [DataMember] private double y;

    public Point() { }
    public Point(double x, double y) { this.x = x; this.y = y; }

    public virtual double X { get => x; set => SetProperty(ref x, value); }
    public virtual double Y { get => y; set => SetProperty(ref y, value); }

    /// <summary>Rotates <paramref name="point"/> around <paramref name="center"/> by <paramref name="angle"/> degrees.</summary>
    public static Point RotatePoint(Point center, Point point, double angle)
    {
        double a = angle / Geo.Deg, dx = point.X - center.X, dy = point.Y - center.Y;
        return new Point(center.X + dx * Math.Cos(a) - dy * Math.Sin(a), center.Y + dx * Math.Sin(a) + dy * Math.Cos(a));
    }

    /// <summary>The coordinates of <paramref name="point"/> in a system with origin <paramref name="origin"/>
    /// whose axes are turned by <paramref name="angle"/> degrees.</summary>
    public static Point CalculateRelativeCoordinates(Point point, Point origin, int angle)
    {
        var rotated = RotatePoint(new Point(), new Point(point.X - origin.X, point.Y - origin.Y), -angle);
        return new Point(rotated.X, rotated.Y);
    }

    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.###}; {1:0.###})", X, Y);
}

/// <summary>A point with height and orientation.</summary>
[DataContract]
public class Position : Point, IPositionExtended
{
    [DataMember] private double z, angleX, angleY, angleZ, heightSlope, lateralSlope;

    public Position() { }
    public Position(double x, double y, double z = 0, double angleZ = 0) : base(x, y) { this.z = z; this.angleZ = angleZ; }

    public double ReadOnlyX => X;
    public double ReadOnlyY => Y;
    public virtual double Z { get => z; set => SetProperty(ref z, value); }
    public virtual double AngleX { get => angleX; set => SetProperty(ref angleX, value); }
    public virtual double AngleY { get => angleY; set => SetProperty(ref angleY, value); }
    /// <summary>Heading in degrees.</summary>
    public virtual double AngleZ { get => angleZ; set => SetProperty(ref angleZ, value); }
    public virtual double HeightSlope { get => heightSlope; set => SetProperty(ref heightSlope, value); }
    public virtual double LateralSlope { get => lateralSlope; set => SetProperty(ref lateralSlope, value); }

    public override double X { get => base.X; set { base.X = value; OnPropertyChanged(nameof(ReadOnlyX)); } }
    public override double Y { get => base.Y; set { base.Y = value; OnPropertyChanged(nameof(ReadOnlyY)); } }

    /// <summary>The opposite direction of an angle, in (-180, 180].</summary>
    public static double FlipAngle(double angle) => NormalizeAngle(angle + 180);

    public static double NormalizeAngle(double angle)
    {
        angle %= 360;
        if (angle > 180) angle -= 360;
        if (angle <= -180) angle += 360;
        return angle;
    }

    /// <summary>The position <paramref name="absolutePosition"/> expressed relative to <paramref name="reference"/>
    /// (translated to its origin and turned by its heading).</summary>
    public static IPositionExtended CalculateRelativePosition(Point reference, IPositionExtended absolutePosition)
    {
        double refAngle = (reference as Position)?.AngleZ ?? 0;
        var rel = CalculateRelativeCoordinates(new Point(absolutePosition.ReadOnlyX, absolutePosition.ReadOnlyY), reference, 0);
        rel = RotatePoint(new Point(), rel, -refAngle);
        var result = new Position(rel.X, rel.Y);
        if (absolutePosition is Position abs)
        {
            result.Z = abs.Z - ((reference as Position)?.Z ?? 0);
            result.AngleZ = NormalizeAngle(abs.AngleZ - refAngle);
            result.AngleX = abs.AngleX; result.AngleY = abs.AngleY;
            result.HeightSlope = abs.HeightSlope; result.LateralSlope = abs.LateralSlope;
        }
        return result;
    }
}

/// <summary>Start point of a surface map; its map type is the key under which a map handler keeps the map.</summary>
[DataContract]
public abstract class MapPoint : Point
{
    protected MapPoint() { }
    protected MapPoint(double x, double y, Type mapType) : base(x, y) { MapType = mapType; }

    /// <summary>The type of the map this point starts (only used as a lookup key).</summary>
    public Type MapType { get; set; }

    /// <summary>The first coordinate every table of the map must contain, as text.</summary>
    public virtual string MandatoryS => X.ToString("0.###", CultureInfo.InvariantCulture);
    /// <summary>The second coordinate every table of the map must contain, as text.</summary>
    public virtual string MandatoryD => Y.ToString("0.###", CultureInfo.InvariantCulture);

    /// <summary>True if both points lie at the same place (and, where both know it, start the same map type).</summary>
    public bool SamePlace(MapPoint other)
        => other != null && Math.Abs(X - other.X) < 1e-6 && Math.Abs(Y - other.Y) < 1e-6
           && (MapType == null || other.MapType == null || MapType == other.MapType);
}

/// <summary>Start point of a road surface map: X = s along the road, Y = d lateral offset.</summary>
[DataContract]
public class RoadMapPoint : MapPoint
{
    public RoadMapPoint() { }
    public RoadMapPoint(double s, double d, Type mapType) : base(s, d, mapType) { }
}

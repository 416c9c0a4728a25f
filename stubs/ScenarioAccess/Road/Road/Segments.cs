// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// the reference line of a road: its segments (straight, arc, clothoid, cubic spline) and their handler.
// Angles are degrees (counter-clockwise); a segment's pose at ds follows its geometry from the start pose the road gives it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>A point with a tangent [°].</summary>
[DataContract]
public class SplineVector : PropertyReferenceContainer, ISplineVector
{
    [DataMember] private double x, y, tangent;

    public SplineVector() { }
    public SplineVector(double x, double y, double tangent) { this.x = x; this.y = y; this.tangent = tangent; }

    public double X { get => x; set => SetProperty(ref x, value); }
    public double Y { get => y; set => SetProperty(ref y, value); }
    public double Tangent { get => tangent; set => SetProperty(ref tangent, value); }

    internal void Set(double x, double y, double tangent) { X = x; Y = y; Tangent = tangent; }
    public override string ToString() => $"({x:0.###}; {y:0.###}; {tangent:0.##}°)";
}

internal static class Geo
{
    public const double Deg = 180 / Math.PI;

    /// <summary>Pose (x, y, heading [rad]) after integrating the curvature k0 + (k1 - k0)·t/len from 0 to ds (Simpson).</summary>
    public static (double x, double y, double h) Integrate(double ds, double k0, double k1, double len)
    {
        double dk = len > 0 ? (k1 - k0) / len : 0;
        Func<double, double> h = t => k0 * t + dk * t * t / 2;
        if (Math.Abs(dk) < 1e-12)
        {
            if (Math.Abs(k0) < 1e-12) return (ds, 0, 0);
            return (Math.Sin(k0 * ds) / k0, (1 - Math.Cos(k0 * ds)) / k0, k0 * ds);
        }
        int n = 2 * Math.Max(8, Math.Min(2000, (int)(Math.Abs(ds) / 0.5)));
        double step = ds / n, x = 0, y = 0;
        for (int i = 0; i <= n; i++)
        {
            double w = i == 0 || i == n ? 1 : i % 2 == 1 ? 4 : 2, a = h(i * step);
            x += w * Math.Cos(a); y += w * Math.Sin(a);
        }
        return (x * step / 3, y * step / 3, h(ds));
    }
}

/// <summary>A piece of the reference line; S (its start on the road) and Index come from the handler.</summary>
[DataContract]
public abstract class Segment : AppendableItem, ISegment
{
    private SplineVector start, end;
    /// <summary>Start pose (heading in rad) and start curvature, set by the road.</summary>
    internal double X0, Y0, H0, K0;
    internal bool Placing;

    public abstract new SegmentTypes Type { get; }
    public SplineVector AbsoluteStartVector => start ??= new SplineVector();
    public SplineVector AbsoluteEndVector => end ??= new SplineVector();
    public ISplineVector AbsoluteStartPosition => AbsoluteStartVector;
    public ISplineVector AbsoluteEndPosition => AbsoluteEndVector;
    /// <summary>Curvature [1/m] at the end.</summary>
    public virtual double EndCurvature => 0;
    public virtual SegmentViolationTypes Violation => Length <= 1e-9 ? SegmentViolationTypes.Length : SegmentViolationTypes.None;
    public bool IsValid => Violation == SegmentViolationTypes.None;

    /// <summary>Pose at ds from the start, relative to the start pose (heading in rad).</summary>
    protected internal abstract (double x, double y, double h) Local(double ds);

    /// <summary>Absolute pose at ds from the start (heading in rad).</summary>
    public (double X, double Y, double H) PoseAt(double ds)
    {
        var (x, y, h) = Local(Math.Max(0, Math.Min(Length, ds)));
        double c = Math.Cos(H0), s = Math.Sin(H0);
        return (X0 + c * x - s * y, Y0 + s * x + c * y, H0 + h);
    }

    /// <summary>Sets the start pose and curvature; returns the end pose.</summary>
    internal (double X, double Y, double H) Place(double x, double y, double h, double k)
    {
        X0 = x; Y0 = y; H0 = h; K0 = k;
        var e = PoseAt(Length);
        Placing = true;
        AbsoluteStartVector.Set(x, y, h * Geo.Deg);
        AbsoluteEndVector.Set(e.X, e.Y, e.H * Geo.Deg);
        Placing = false;
        return e;
    }

    /// <summary>Shortens the segment from its start by ds, keeping its shape otherwise.</summary>
    internal virtual void CutStart(double ds) => Length -= ds;
    internal virtual void CutEnd(double ds) => Length -= ds;
}

[DataContract]
public class Straight : Segment
{
    public Straight() => Length = 100;
    public override SegmentTypes Type => SegmentTypes.Undefined;
    protected internal override (double x, double y, double h) Local(double ds) => (ds, 0, 0);
}

/// <summary>An arc; a positive radius turns left.</summary>
[DataContract]
public class Circular : Segment
{
    [DataMember] private double radius = 100;

    public Circular() => Length = 50;
    public override SegmentTypes Type => SegmentTypes.Circular;
    public double Radius
    {
        get => radius;
        set { if (value != 0 && SetProperty(ref radius, value)) OnPropertyChanged(nameof(Angle)); }
    }
    /// <summary>Opening angle [°]: Length / Radius.</summary>
    public double Angle
    {
        get => Length / radius * Geo.Deg;
        set
        {
            if (value * radius < 0) { radius = -radius; OnPropertyChanged(nameof(Radius)); }
            Length = Math.Abs(value / Geo.Deg * radius);
        }
    }
    public override double Length { get => base.Length; set { base.Length = value; OnPropertyChanged(nameof(Angle)); } }
    public override double EndCurvature => 1 / radius;
    protected internal override (double x, double y, double h) Local(double ds) => Geo.Integrate(ds, 1 / radius, 1 / radius, Length);
}

/// <summary>A clothoid: curvature runs linearly from the previous segment's end curvature to 1/Radius (0 if infinite).</summary>
[DataContract]
public class Clothoid : Segment
{
    [DataMember] private double radius = 100;
    [DataMember] private bool isInfinite;

    public Clothoid() => Length = 50;
    public override SegmentTypes Type => SegmentTypes.Clothoid;
    public double Radius { get => radius; set { if (value != 0) SetProperty(ref radius, value); } }
    public bool IsInfinite { get => isInfinite; set => SetProperty(ref isInfinite, value); }
    public override double EndCurvature => isInfinite ? 0 : 1 / radius;
    protected internal override (double x, double y, double h) Local(double ds) => Geo.Integrate(ds, K0, EndCurvature, Length);

    internal override void CutStart(double ds)
    {
        K0 += (EndCurvature - K0) * ds / Length;
        base.CutStart(ds);
    }
}

/// <summary>A cubic (Hermite) spline in the start frame: P(p) = A + B·p + C·p² + D·p³, p in [0, 1].</summary>
[DataContract]
public class Spline : Segment
{
    private const int N = 64;
    [DataMember] private Point a, b, c, d;
    [DataMember] private SplineVector relativeEnd;
    [DataMember] private SplineTypes typeOfSplineCalculation;
    private double[] table;
    private bool updating;

    public Spline() { RelativeEndVector = new SplineVector(50, 0, 0); }

    public override SegmentTypes Type => SegmentTypes.Spline;
    public Point A => a;
    public Point B => b;
    public Point C => c;
    public Point D => d;
    public SplineTypes TypeOfSplineCalculation { get => typeOfSplineCalculation; set => SetProperty(ref typeOfSplineCalculation, value); }

    /// <summary>End point and tangent [°] relative to the start pose.</summary>
    public SplineVector RelativeEndVector
    {
        get => relativeEnd;
        set
        {
            if (value == null) return;
            if (relativeEnd != null) relativeEnd.PropertyChanged -= RelativeEnd_PropertyChanged;
            relativeEnd = value;
            Attach();
            FromEndVector();
            OnPropertyChanged();
        }
    }

    /// <summary>Arc length of the curve (set by its shape).</summary>
    public override double Length { get => base.Length; set { } }

    public override double EndCurvature
    {
        get
        {
            var (dx, dy) = Deriv(1); double ddx = 2 * c.X + 6 * d.X, ddy = 2 * c.Y + 6 * d.Y, v = Math.Pow(dx * dx + dy * dy, 1.5);
            return v < 1e-12 ? 0 : (dx * ddy - dy * ddx) / v;
        }
    }

    private (double x, double y) At(double p) => (a.X + p * (b.X + p * (c.X + p * d.X)), a.Y + p * (b.Y + p * (c.Y + p * d.Y)));
    private (double x, double y) Deriv(double p) => (b.X + p * (2 * c.X + 3 * p * d.X), b.Y + p * (2 * c.Y + 3 * p * d.Y));

    protected internal override (double x, double y, double h) Local(double ds)
    {
        double p = ParamAt(ds);
        var (x, y) = At(p); var (dx, dy) = Deriv(p);
        return (x, y, Math.Atan2(dy, dx));
    }

    /// <summary>Curve parameter p at arc length ds (from the length table).</summary>
    private double ParamAt(double ds)
    {
        if (table == null) Measure();
        int i = Array.BinarySearch(table, ds);
        i = i < 0 ? Math.Max(1, Math.Min(N, ~i)) : Math.Max(1, i);
        double span = table[i] - table[i - 1];
        return (i - 1 + (span > 0 ? Math.Max(0, Math.Min(1, (ds - table[i - 1]) / span)) : 0)) / N;
    }

    /// <summary>Hermite coefficients from the relative end vector (start tangent along x, tangent length = chord).</summary>
    private void FromEndVector()
    {
        if (updating) return;
        double ex = relativeEnd.X, ey = relativeEnd.Y, t = relativeEnd.Tangent / Geo.Deg, l = Math.Max(1e-6, Math.Sqrt(ex * ex + ey * ey));
        double tx = l * Math.Cos(t), ty = l * Math.Sin(t);
        updating = true;
        Set(ref a, 0, 0); Set(ref b, l, 0);
        Set(ref c, 3 * ex - 2 * l - tx, 3 * ey - ty);
        Set(ref d, -2 * ex + l + tx, -2 * ey + ty);
        updating = false;
        Measure();
    }

    private void Set(ref Point p, double x, double y)
    {
        if (p == null) { p = new Point(x, y); p.PropertyChanged += Coefficient_PropertyChanged; }
        else { p.X = x; p.Y = y; }
    }

    private void Coefficient_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (!updating) FromCoefficients();
    }

    /// <summary>Relative end vector and length from the coefficients.</summary>
    private void FromCoefficients()
    {
        var (x, y) = At(1); var (dx, dy) = Deriv(1);
        updating = true;
        relativeEnd.Set(x, y, Math.Atan2(dy, dx) * Geo.Deg);
        updating = false;
        Measure();
        OnPropertyChanged(nameof(RelativeEndVector));
    }

    private void RelativeEnd_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        FromEndVector();
        OnPropertyChanged(nameof(RelativeEndVector));
    }

    private void AbsoluteEnd_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (Placing || updating) return;
        var v = AbsoluteEndVector;
        double cs = Math.Cos(H0), sn = Math.Sin(H0), dx = v.X - X0, dy = v.Y - Y0;
        relativeEnd.Set(cs * dx + sn * dy, -sn * dx + cs * dy, v.Tangent - H0 * Geo.Deg);
    }

    /// <summary>Cumulative arc length at p = i/N; sets Length.</summary>
    private void Measure()
    {
        table = new double[N + 1];
        var prev = At(0);
        for (int i = 1; i <= N; i++)
        {
            var p = At((double)i / N);
            table[i] = table[i - 1] + Math.Sqrt((p.x - prev.x) * (p.x - prev.x) + (p.y - prev.y) * (p.y - prev.y));
            prev = p;
        }
        base.Length = table[N];
    }

    internal override void CutStart(double ds) => CutTo(ds, Length);
    internal override void CutEnd(double ds) => CutTo(0, Length - ds);

    /// <summary>Keeps the part between s0 and s1: the same curve, re-parametrised and expressed in the frame of its new start.</summary>
    private void CutTo(double s0, double s1)
    {
        double p0 = ParamAt(s0), w = ParamAt(s1) - p0;
        var (tx, ty) = Deriv(p0);
        double h = Math.Atan2(ty, tx), cs = Math.Cos(h), sn = Math.Sin(h);
        (double, double) R(double x, double y) => (cs * x + sn * y, -sn * x + cs * y);
        var nb = R(tx * w, ty * w); var nc = R((c.X + 3 * d.X * p0) * w * w, (c.Y + 3 * d.Y * p0) * w * w); var nd = R(d.X * w * w * w, d.Y * w * w * w);
        updating = true;
        Set(ref a, 0, 0); Set(ref b, nb.Item1, nb.Item2); Set(ref c, nc.Item1, nc.Item2); Set(ref d, nd.Item1, nd.Item2);
        updating = false;
        FromCoefficients();
    }

    private void Attach()
    {
        relativeEnd.PropertyChanged -= RelativeEnd_PropertyChanged;
        relativeEnd.PropertyChanged += RelativeEnd_PropertyChanged;
        AbsoluteEndVector.PropertyChanged -= AbsoluteEnd_PropertyChanged;
        AbsoluteEndVector.PropertyChanged += AbsoluteEnd_PropertyChanged;
    }

    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        foreach (var p in new[] { a, b, c, d }) p.PropertyChanged += Coefficient_PropertyChanged;
        Attach();
        Measure();
    }
}

/// <summary>The segments of a road, in order.</summary>
[DataContract]
public class SegmentHandler : AppendableItemHandler<Segment>
{
    [DataMember] private SplineVector startParameter = new();

    public SegmentHandler(object owner) : base(owner) { }

    /// <summary>Where the first segment starts: X, Y and heading (Tangent [°]).</summary>
    public SplineVector StartParameter => startParameter ??= new SplineVector();

    /// <summary>Set by the view while a copied road is read back; the road recomputes its course once it is read.</summary>
    public static bool IsDeserializationInProgress { get; set; }

    /// <summary>Index of the segment covering s, -1 if none.</summary>
    public int SearchS(double s) => GetItemAt(s)?.Index ?? -1;

    /// <summary>Replaces the segment at index by one of the given type that ends in the same pose.</summary>
    public void ChangeType(int index, SegmentTypes type)
    {
        if (index < 0 || index >= Count || this[index].Type == type) return;
        var old = this[index];
        var (x, y, h) = old.Local(old.Length);
        Segment seg = type switch
        {
            SegmentTypes.Circular => new Circular { Radius = Math.Abs(h) > 1e-9 ? old.Length / h : 1e6, Length = old.Length },
            SegmentTypes.Clothoid => new Clothoid { Radius = Math.Abs(old.EndCurvature) > 1e-9 ? 1 / old.EndCurvature : 1e6, IsInfinite = Math.Abs(old.EndCurvature) < 1e-9, Length = old.Length },
            SegmentTypes.Spline => new Spline { RelativeEndVector = new SplineVector(x, y, h * Geo.Deg) },
            _ => new Straight { Length = old.Length },
        };
        seg.Name = old.Name;
        Remove(index);
        Insert(index, seg);
    }
}

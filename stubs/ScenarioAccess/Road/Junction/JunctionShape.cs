// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// shapes, nodes, objects and position markers inside a junction; kept relative to the junction reference point.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>A shape in a junction; node positions are relative to the junction reference point.</summary>
[DataContract]
public class JunctionShape : Shape
{
    public JunctionShape(Junction junction) : base(junction)
    {
        Nodes.Add(CreateNode(null, 0, 0));
        Nodes.Add(CreateNode(null, 10, 0));
    }

    public Junction Junction => Owner as Junction;
    private JunctionNode First => Nodes.Count > 0 ? (JunctionNode)Nodes[0] : null;

    /// <summary>Absolute position of the first node.</summary>
    public double X { get => First?.AbsolutePosition.X ?? 0; set => MoveJunctionShapeTo(value, Y); }
    public double Y { get => First?.AbsolutePosition.Y ?? 0; set => MoveJunctionShapeTo(X, value); }
    /// <summary>Position of the first node relative to the junction.</summary>
    public double RelativeX { get => First?.RelativePosition.X ?? 0; set { if (First != null) Shift(value - First.RelativePosition.X, 0); } }
    public double RelativeY { get => First?.RelativePosition.Y ?? 0; set { if (First != null) Shift(0, value - First.RelativePosition.Y); } }

    /// <summary>Moves the whole shape so that its first node lies at the absolute (x, y).</summary>
    public void MoveJunctionShapeTo(double x, double y)
    {
        if (First == null) return;
        var (rx, ry) = Junction?.ToRelative(x, y) ?? (x, y);
        Shift(rx - First.RelativePosition.X, ry - First.RelativePosition.Y);
    }

    public INode ChangeNodeType(Node node, JunctionSectionTypes type) =>
        node is JunctionNode j && j.SectionType == type ? j : ReplaceNode(node, type);

    /// <summary>A junction shape of the junction over the absolute course of another shape's nodes.</summary>
    public static JunctionShape From(Junction junction, Shape other)
    {
        var shape = new JunctionShape(junction) { Name = other.Name, Description = other.Description };
        shape.ChangeShapeObjectType(other.ShapeObject.Type);
        shape.SetNodes(other.Nodes.Select(n => junction.ToRelative(n.AbsolutePosition.X, n.AbsolutePosition.Y)).Select(p => (p.X, p.Y, (int)JunctionSectionTypes.Spline)));
        return shape;
    }

    internal void ReferenceMoved()
    {
        foreach (var n in Nodes.OfType<JunctionNode>()) n.UpdateAbsolute();
        RaisePositionChanged(nameof(X));
    }

    internal void NodeMoved() => ShapeObject?.CourseChanged();

    protected override INode CreateNode(object sectionType, double x, double y)
    {
        JunctionNode n = sectionType != null && Convert.ToInt32(sectionType) == (int)JunctionSectionTypes.Straight ? new JunctionNodeStraight() : new JunctionNodeSpline();
        n.Owner = this;
        n.RelativePosition.Set(x, y, 0, 0);
        n.UpdateAbsolute();
        return n;
    }

    protected override (double X, double Y) NodeXY(INode node) => (((JunctionNode)node).RelativePosition.X, ((JunctionNode)node).RelativePosition.Y);
    protected override void SetNodeXY(INode node, double x, double y) { var p = ((JunctionNode)node).RelativePosition; p.X = x; p.Y = y; }

    [OnDeserialized]
    private void OnDeserializedJunctionShape(StreamingContext c) { foreach (var n in Nodes.OfType<JunctionNode>()) n.Owner = this; }
}

/// <summary>A node of a junction shape: relative position (to the junction) and absolute position kept in step.</summary>
[DataContract]
public abstract class JunctionNode : Node, INode
{
    [DataMember] private JunctionPosition relative = new();
    private JunctionPosition absolute = new();

    protected JunctionNode() => Wire();

    [field: NonSerialized] public event PropertyChangedEventHandler RelativePositionChanged;

    public new JunctionShape Owner { get => base.Owner as JunctionShape; set => base.Owner = value; }
    public abstract JunctionSectionTypes SectionType { get; }
    public JunctionPosition RelativePosition => relative;
    public JunctionPosition AbsolutePosition => absolute;
    IPoint INode.AbsolutePosition => absolute;
    public bool IsLastNode => Owner == null || Owner.Nodes.LastOrDefault() == this;
    protected JunctionNode NextNode => Owner == null ? null : Owner.Nodes.SkipWhile(n => n != this).Skip(1).FirstOrDefault() as JunctionNode;
    protected double Orientation => Owner?.Junction?.ReferencePoint.AngleZ ?? 0;

    /// <summary>The points between this node and the next (absolute).</summary>
    public virtual IEnumerable<IPositionExtended> ReadonlyAbsoluteCourse => Enumerable.Empty<IPositionExtended>();

    internal void UpdateAbsolute()
    {
        var (x, y) = Owner?.Junction?.ToAbsolute(relative.X, relative.Y) ?? (relative.X, relative.Y);
        absolute.Set(x, y, relative.Z + (Owner?.Junction?.ReferencePoint.Z ?? 0), relative.AngleZ + Orientation);
    }

    private void Moved(string name)
    {
        RelativePositionChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        Owner?.NodeMoved();
    }

    private void Wire()
    {
        relative.Edited = name => { UpdateAbsolute(); Moved(name); };
        absolute.Edited = name =>
        {
            var (x, y) = Owner?.Junction?.ToRelative(absolute.X, absolute.Y) ?? (absolute.X, absolute.Y);
            relative.Set(x, y, relative.Z, relative.AngleZ);
            Moved(name);
        };
    }

    [OnDeserialized]
    private void OnDeserializedNode(StreamingContext c) { absolute = new(); Wire(); }
}

/// <summary>A node followed by a straight section.</summary>
[DataContract]
public class JunctionNodeStraight : JunctionNode
{
    public override JunctionSectionTypes SectionType => JunctionSectionTypes.Straight;
}

/// <summary>A node followed by a spline section: StartAngle and Tangent are the headings at its start and end, relative to the junction [°].</summary>
[DataContract]
public class JunctionNodeSpline : JunctionNode
{
    /// <summary>Number of intermediate course points of a section.</summary>
    public const int Steps = 10;
    [DataMember] private double startAngle, tangent;

    public double StartAngle { get => startAngle; set { if (SetProperty(ref startAngle, value)) Owner?.NodeMoved(); } }
    public double Tangent { get => tangent; set { if (SetProperty(ref tangent, value)) Owner?.NodeMoved(); } }
    public override JunctionSectionTypes SectionType => JunctionSectionTypes.Spline;

    /// <summary>Cubic Hermite curve to the next node with the start and end headings.</summary>
    public override IEnumerable<IPositionExtended> ReadonlyAbsoluteCourse
    {
        get
        {
            var next = NextNode;
            if (next == null) yield break;
            var p0 = AbsolutePosition; var p1 = next.AbsolutePosition;
            double chord = Math.Sqrt(Math.Pow(p1.X - p0.X, 2) + Math.Pow(p1.Y - p0.Y, 2));
            double a0 = (startAngle + Orientation) / Geo.Deg, a1 = (tangent + Orientation) / Geo.Deg;
            for (int i = 1; i < Steps; i++)
            {
                double t = (double)i / Steps, h00 = 2 * t * t * t - 3 * t * t + 1, h10 = t * t * t - 2 * t * t + t, h01 = -2 * t * t * t + 3 * t * t, h11 = t * t * t - t * t;
                yield return new Position(h00 * p0.X + h10 * chord * Math.Cos(a0) + h01 * p1.X + h11 * chord * Math.Cos(a1),
                                          h00 * p0.Y + h10 * chord * Math.Sin(a0) + h01 * p1.Y + h11 * chord * Math.Sin(a1));
            }
        }
    }
}

/// <summary>A traffic object in a junction; X/Y/Z are absolute, the Relative ones relative to the junction reference point.</summary>
[DataContract]
public class JunctionObject : EnvironmentObject
{
    [DataMember] private double relativeX, relativeY, relativeZ;

    public Junction Junction => Owner as Junction;
    public double RelativeX { get => relativeX; set { if (SetProperty(ref relativeX, value)) ReferenceMoved(); } }
    public double RelativeY { get => relativeY; set { if (SetProperty(ref relativeY, value)) ReferenceMoved(); } }
    public double RelativeZ { get => relativeZ; set { if (SetProperty(ref relativeZ, value)) OnPropertyChanged(nameof(Z)); } }

    public override double X { get => Absolute(relativeX, relativeY).X; set => SetAbsolute(value, Y, ref relativeX, ref relativeY); }
    public override double Y { get => Absolute(relativeX, relativeY).Y; set => SetAbsolute(X, value, ref relativeX, ref relativeY); }
    public override double Z { get => relativeZ + (Junction?.ReferencePoint.Z ?? 0); set => RelativeZ = value - (Junction?.ReferencePoint.Z ?? 0); }

    internal override void ReferenceMoved() { base.ReferenceMoved(); OnPropertyChanged(nameof(Z)); }
}

/// <summary>A position marker in a junction; Absolute X/Y and X/Y relative to the junction reference point.</summary>
[DataContract]
public class JunctionPositionMarker : PositionMarker
{
    [DataMember] private double relativeX, relativeY;

    public double RelativeX { get => relativeX; set { if (SetProperty(ref relativeX, value)) ReferenceMoved(); } }
    public double RelativeY { get => relativeY; set { if (SetProperty(ref relativeY, value)) ReferenceMoved(); } }
    public double AbsoluteX { get => X; set => X = value; }
    public double AbsoluteY { get => Y; set => Y = value; }

    public override double X { get => Absolute(relativeX, relativeY).X; set => SetAbsolute(value, Y, ref relativeX, ref relativeY); }
    public override double Y { get => Absolute(relativeX, relativeY).Y; set => SetAbsolute(X, value, ref relativeX, ref relativeY); }

    internal override void ReferenceMoved() { base.ReferenceMoved(); OnPropertyChanged(nameof(AbsoluteX)); OnPropertyChanged(nameof(AbsoluteY)); }
}

// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// shapes of roads and junctions (a course of nodes) and what is put along them (shape objects), MAT export/import.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>A shape: a course of at least two nodes on a road or junction, and the object put along it.</summary>
[DataContract]
public abstract class Shape : OwnedElement, IShape
{
    [DataMember] private ObservableCollection<INode> nodes = new();
    [DataMember] private ShapeObject shapeObject;
    [DataMember] private double rotation;
    private ReadOnlyObservableCollectionWithPublicEvents<INode> readOnlyNodes;

    protected Shape(RoadNetworkElement owner)
    {
        Owner = owner;
        Name = "Shape";
        ChangeShapeObjectType(ShapeObjectTypes.FreeLine);
        Attach();
    }

    /// <summary>Raised when the shape moved (not when single nodes are edited).</summary>
    [field: NonSerialized] public event PropertyChangedEventHandler PositionChanged;

    public ObservableCollection<INode> Nodes => nodes;
    public ReadOnlyObservableCollectionWithPublicEvents<INode> ReadOnlyNodes => readOnlyNodes ??= new(nodes);
    public ShapeObject ShapeObject => shapeObject;

    /// <summary>Turning of the shape about its first node [°]; setting it turns the nodes.</summary>
    public double Rotation
    {
        get => rotation;
        set { if (value != rotation) RotateShape(value - rotation); }
    }

    /// <summary>The absolute course: every node and the intermediate points of its section.</summary>
    public List<(double X, double Y)> Course =>
        nodes.SelectMany(n => new[] { (n.AbsolutePosition.X, n.AbsolutePosition.Y) }.Concat(n.ReadonlyAbsoluteCourse.Select(p => (p.ReadOnlyX, p.ReadOnlyY)))).ToList();

    /// <summary>The course in the coordinates the owner places objects in (absolute; s/d for road shapes).</summary>
    internal virtual List<(double X, double Y)> PlacementCourse => Course;

    public void ChangeShapeObjectType(ShapeObjectTypes type)
    {
        if (shapeObject != null && shapeObject.Type == Normalize(type)) return;
        if (shapeObject != null) shapeObject.Owner = null;
        shapeObject = Normalize(type) switch
        {
            ShapeObjectTypes.Continuous => new ContinuousObject(),
            ShapeObjectTypes.Repeating => new RepeatingObject(),
            ShapeObjectTypes.Trajectory => new TrajectoryObject(),
            _ => new FreeLineObject(),
        };
        shapeObject.Owner = this;
        OnPropertyChanged(nameof(ShapeObject));
    }

    private static ShapeObjectTypes Normalize(ShapeObjectTypes t) => t switch
    {
        ShapeObjectTypes.Line => ShapeObjectTypes.FreeLine,
        ShapeObjectTypes.FullWithoutPosts => ShapeObjectTypes.Continuous,
        ShapeObjectTypes.PostsOnly => ShapeObjectTypes.Repeating,
        _ => t,
    };

    /// <summary>A continuous object becomes a repeating one with its interval as distance.</summary>
    public void ConvertContinuousShapeToRepeatingShape()
    {
        if (shapeObject is not ContinuousObject c) return;
        ChangeShapeObjectType(ShapeObjectTypes.Repeating);
        var r = (RepeatingObject)shapeObject;
        r.Distance = c.Interval > 0 ? c.Interval : r.Distance;
        r.Height = c.Height;
        r.InitialOffset = c.InitialOffset;
    }

    /// <summary>Puts one environment object of the repeated traffic object at every repetition along the course.</summary>
    public void ConvertRepeatingShapeToIndividualObjects()
    {
        if (shapeObject is not RepeatingObject r || Owner is not RoadNetworkElement owner || r.TrafficObjectContainer.TrafficObjectGuid == Guid.Empty) return;
        foreach (var (x, y) in r.Placements()) owner.CreateEnvironmentObject(r.TrafficObjectContainer.TrafficObjectGuid, x, y);
    }

    /// <summary>Turns all nodes about the first one by angle [°].</summary>
    public void RotateShape(double angle)
    {
        if (nodes.Count == 0) return;
        var (cx, cy) = NodeXY(nodes[0]);
        double a = angle / Geo.Deg;
        foreach (var n in nodes.Skip(1))
        {
            var (x, y) = NodeXY(n);
            SetNodeXY(n, cx + (x - cx) * Math.Cos(a) - (y - cy) * Math.Sin(a), cy + (x - cx) * Math.Sin(a) + (y - cy) * Math.Cos(a));
        }
        rotation = Position.NormalizeAngle(rotation + angle);
        OnPropertyChanged(nameof(Rotation));
        RaisePositionChanged(nameof(Rotation));
    }

    /// <summary>Shifts all nodes by (dx, dy) in the owner's coordinates.</summary>
    protected void Shift(double dx, double dy)
    {
        foreach (var n in nodes) { var (x, y) = NodeXY(n); SetNodeXY(n, x + dx, y + dy); }
        RaisePositionChanged("Position");
    }

    /// <summary>Inserts a node after the given index, halfway to the next node (or beyond the last one).</summary>
    public INode InsertAfter(int index)
    {
        if (index < 0 || index >= nodes.Count) return null;
        var (x0, y0) = NodeXY(nodes[index]);
        var (x1, y1) = index + 1 < nodes.Count ? NodeXY(nodes[index + 1]) : (x0 + (x0 - NodeXY(nodes[Math.Max(0, index - 1)]).X), y0 + (y0 - NodeXY(nodes[Math.Max(0, index - 1)]).Y));
        if (index + 1 >= nodes.Count && x1 == x0 && y1 == y0) x1 += 1;
        var node = CreateNode(null, index + 1 < nodes.Count ? (x0 + x1) / 2 : x1, index + 1 < nodes.Count ? (y0 + y1) / 2 : y1);
        nodes.Insert(index + 1, node);
        return node;
    }

    /// <summary>Removes the node; a shape keeps at least two nodes.</summary>
    public void DeleteNode(Node node)
    {
        if (nodes.Count <= 2 || node is not INode n || !nodes.Remove(n)) return;
        node.IsRemoved = true;
    }

    /// <summary>Replaces the node by one of another section type at the same place.</summary>
    protected INode ReplaceNode(Node node, object sectionType)
    {
        int i = nodes.IndexOf(node as INode);
        if (i < 0) return null;
        var (x, y) = NodeXY(nodes[i]);
        var replacement = CreateNode(sectionType, x, y);
        nodes[i] = replacement;
        return replacement;
    }

    /// <summary>A new node of the section type (null: the default) at (x, y) in the owner's coordinates.</summary>
    protected abstract INode CreateNode(object sectionType, double x, double y);
    protected abstract (double X, double Y) NodeXY(INode node);
    protected abstract void SetNodeXY(INode node, double x, double y);

    /// <summary>Replaces all nodes by new ones at (x, y) with the section type number.</summary>
    internal void SetNodes(IEnumerable<(double X, double Y, int Type)> list)
    {
        var created = list.Select(n => CreateNode(n.Type, n.X, n.Y)).ToList();
        nodes.Clear();
        foreach (var n in created) nodes.Add(n);
    }

    protected void RaisePositionChanged(string name) => PositionChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    private void Attach() => nodes.CollectionChanged += (s, e) => { OnPropertyChanged(nameof(Nodes)); shapeObject?.CourseChanged(); };

    [OnDeserialized]
    private void OnDeserializedShape(StreamingContext c)
    {
        nodes ??= new ObservableCollection<INode>();
        if (shapeObject != null) shapeObject.Owner = this;
        Attach();
    }
}

/// <summary>A shape on a road; node positions are s (X) and d (Y) on the road.</summary>
[DataContract]
public class RoadShape : Shape
{
    public RoadShape(RoadNetworkElement road) : base(road)
    {
        Nodes.Add(CreateNode(null, 0, 0));
        Nodes.Add(CreateNode(null, 10, 0));
    }

    /// <summary>s of the first node [m].</summary>
    public double S { get => Nodes.Count > 0 ? NodeXY(Nodes[0]).X : 0; set => MoveShape(value - S, 0); }
    /// <summary>d of the first node [m].</summary>
    public double D { get => Nodes.Count > 0 ? NodeXY(Nodes[0]).Y : 0; set => MoveShape(0, value - D); }

    public void MoveShape(double deltaS, double deltaD)
    {
        if (deltaS == 0 && deltaD == 0) return;
        Shift(deltaS, deltaD);
        OnPropertyChanged(nameof(S));
        OnPropertyChanged(nameof(D));
    }

    internal override List<(double X, double Y)> PlacementCourse => Nodes.Select(NodeXY).ToList();

    public INode ChangeNodeType(Node node, RoadSectionTypes type) =>
        node is RoadNode r && r.SectionType == type ? r : ReplaceNode(node, type);

    protected override INode CreateNode(object sectionType, double x, double y)
    {
        RoadNode n = sectionType != null && Convert.ToInt32(sectionType) == (int)RoadSectionTypes.SmoothOffset ? new RoadNodeSmoothOffset() : new RoadNodeOffset();
        n.Owner = this;
        n.RelativePosition.X = x;
        n.RelativePosition.Y = y;
        return n;
    }

    protected override (double X, double Y) NodeXY(INode node) => ((RoadNode)node).RelativePosition is var p ? (p.X, p.Y) : default;
    protected override void SetNodeXY(INode node, double x, double y) { var p = ((RoadNode)node).RelativePosition; p.X = x; p.Y = y; }
}

/// <summary>What is put along a shape.</summary>
[DataContract]
public abstract class ShapeObject : PropertyReferenceContainer
{
    public abstract ShapeObjectTypes Type { get; }
    public Shape Owner { get; internal set; }
    protected override PropertyReferenceContainer Container => Owner;
    internal virtual void CourseChanged() { }
}

/// <summary>A continuous structure along the shape (guard rail, hedge, walkway, borders).</summary>
[DataContract]
public class ContinuousObject : ShapeObject
{
    [DataMember] private GeometryTypes geometryType = GeometryTypes.Guardrail;
    [DataMember] private double height = 0.75, width = 0.3, initialOffset, interval = 4, startTerminal, endTerminal;
    [DataMember] private bool flipFront;
    [DataMember] private int typeID, colorID;

    public override ShapeObjectTypes Type => ShapeObjectTypes.Continuous;
    public GeometryTypes GeometryType { get => geometryType; set => SetProperty(ref geometryType, value); }
    public double Height { get => height; set => SetProperty(ref height, value); }
    public double Width { get => width; set => SetProperty(ref width, value); }
    public double InitialOffset { get => initialOffset; set => SetProperty(ref initialOffset, value); }
    /// <summary>Distance of the posts [m].</summary>
    public double Interval { get => interval; set => SetProperty(ref interval, value); }
    public double StartTerminal { get => startTerminal; set => SetProperty(ref startTerminal, value); }
    public double EndTerminal { get => endTerminal; set => SetProperty(ref endTerminal, value); }
    public bool FlipFront { get => flipFront; set => SetProperty(ref flipFront, value); }
    public int TypeID { get => typeID; set => SetProperty(ref typeID, value); }
    public int ColorID { get => colorID; set => SetProperty(ref colorID, value); }
}

/// <summary>The traffic object a repeating object repeats, by Guid.</summary>
[DataContract]
public class TrafficObjectContainer : PropertyReferenceContainer
{
    [DataMember] private Guid trafficObjectGuid;

    public Guid TrafficObjectGuid
    {
        get => trafficObjectGuid;
        set { if (SetProperty(ref trafficObjectGuid, value)) { OnPropertyChanged(nameof(TrafficObject)); OnPropertyChanged(nameof(TrafficObjectPath)); } }
    }

    /// <summary>The traffic object from the traffic-object service, or null.</summary>
    public TrafficObject.TrafficObject TrafficObject => trafficObjectGuid == Guid.Empty ? null
        : FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>()?.Instance?.GetItem(trafficObjectGuid) as TrafficObject.TrafficObject;
    public string TrafficObjectPath => TrafficObject?.Path;
}

/// <summary>One traffic object repeated along the shape.</summary>
[DataContract]
public class RepeatingObject : ShapeObject
{
    [DataMember] private double distance = 10, gapLength, height, initialOffset, offsetToOwner, relativeAngleX, relativeAngleY, relativeAngleZ;
    [DataMember] private TrafficObjectContainer container = new();

    public override ShapeObjectTypes Type => ShapeObjectTypes.Repeating;
    public TrafficObjectContainer TrafficObjectContainer => container;
    /// <summary>Distance between two repetitions [m] (at least 0.1).</summary>
    public double Distance { get => distance; set { if (SetProperty(ref distance, value)) OnPropertyChanged(nameof(AbsoluteAngleZ)); } }
    public double GapLength { get => gapLength; set => SetProperty(ref gapLength, value); }
    public double Height { get => height; set => SetProperty(ref height, value); }
    public double InitialOffset { get => initialOffset; set => SetProperty(ref initialOffset, value); }
    /// <summary>Lateral offset of the objects from the course [m].</summary>
    public double OffsetToOwner { get => offsetToOwner; set => SetProperty(ref offsetToOwner, value); }
    public double RelativeAngleX { get => relativeAngleX; set => SetProperty(ref relativeAngleX, value); }
    public double RelativeAngleY { get => relativeAngleY; set => SetProperty(ref relativeAngleY, value); }
    public double RelativeAngleZ { get => relativeAngleZ; set { if (SetProperty(ref relativeAngleZ, value)) OnPropertyChanged(nameof(AbsoluteAngleZ)); } }

    /// <summary>Heading of the first object: the course heading at its start plus RelativeAngleZ [°].</summary>
    public double AbsoluteAngleZ
    {
        get
        {
            var c = Owner?.Course;
            double heading = c != null && c.Count > 1 ? Math.Atan2(c[1].Y - c[0].Y, c[1].X - c[0].X) * Geo.Deg : 0;
            return Position.NormalizeAngle(heading + relativeAngleZ);
        }
    }

    internal override void CourseChanged() => OnPropertyChanged(nameof(AbsoluteAngleZ));

    /// <summary>The places of the repetitions along the course (every Distance + GapLength from InitialOffset, shifted by OffsetToOwner).</summary>
    public IEnumerable<(double X, double Y)> Placements()
    {
        var c = Owner?.PlacementCourse ?? new List<(double X, double Y)>();
        double next = initialOffset, walked = 0, step = distance + gapLength;
        for (int i = 1; i < c.Count; i++)
        {
            double dx = c[i].X - c[i - 1].X, dy = c[i].Y - c[i - 1].Y, len = Math.Sqrt(dx * dx + dy * dy);
            if (len <= 0) continue;
            while (next <= walked + len)
            {
                double t = (next - walked) / len;
                yield return (c[i - 1].X + t * dx - offsetToOwner * dy / len, c[i - 1].Y + t * dy + offsetToOwner * dx / len);
                next += step;
            }
            walked += len;
        }
    }
}

/// <summary>A painted line along the shape.</summary>
[DataContract]
public class FreeLineObject : ShapeObject
{
    [DataMember] private int zOrder = 1;
    [DataMember] private LineProperty lineProperty = new();

    public override ShapeObjectTypes Type => ShapeObjectTypes.FreeLine;
    public LineProperty LineProperty => lineProperty;
    /// <summary>Drawing level 1..4.</summary>
    public int ZOrder { get => zOrder; set => SetProperty(ref zOrder, Math.Min(4, Math.Max(1, value))); }
}

/// <summary>A trajectory along the shape; it is invalid where the course turns back sharply.</summary>
[DataContract]
public class TrajectoryObject : ShapeObject
{
    /// <summary>Largest change of heading between two course pieces [°].</summary>
    public const double MaxAngleChange = 90;
    private TrajectoryViolationTypes violation;

    public override ShapeObjectTypes Type => ShapeObjectTypes.Trajectory;
    public TrajectoryViolationTypes Violation => violation;
    public bool IsValid => violation == TrajectoryViolationTypes.None;

    internal override void CourseChanged()
    {
        var v = TrajectoryViolationTypes.None;
        var c = Owner?.Course ?? new List<(double X, double Y)>();
        double? last = null;
        for (int i = 1; i < c.Count; i++)
        {
            if (c[i] == c[i - 1]) continue;
            double h = Math.Atan2(c[i].Y - c[i - 1].Y, c[i].X - c[i - 1].X) * Geo.Deg;
            if (last.HasValue && Math.Abs(Position.NormalizeAngle(h - last.Value)) > MaxAngleChange) v |= TrajectoryViolationTypes.TooLargeChangeOfAngle;
            last = h;
        }
        if (v == violation) return;
        violation = v;
        OnPropertyChanged(nameof(Violation));
        OnPropertyChanged(nameof(IsValid));
    }
}

/// <summary>Presets of a shape's line; the same values as LineTypes.</summary>
[TypeConverter(typeof(ShapePresetTypesConverter))]
[Serializable]
public struct ShapePresetTypes : IEquatable<ShapePresetTypes>
{
    private readonly LineTypes value;
    private ShapePresetTypes(LineTypes value) => this.value = value;
    public static implicit operator ShapePresetTypes(LineTypes value) => new(value);
    public static implicit operator LineTypes(ShapePresetTypes preset) => preset.value;
    public bool Equals(ShapePresetTypes other) => value == other.value;
    public override bool Equals(object obj) => obj is ShapePresetTypes p && Equals(p);
    public override int GetHashCode() => (int)value;
    public override string ToString() => value.ToString();
}

/// <summary>Lets the grid offer the presets as a list.</summary>
public class ShapePresetTypesConverter : TypeConverter
{
    public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;
    public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;
    public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) =>
        new(Enum.GetValues(typeof(LineTypes)).Cast<LineTypes>().Select(v => (object)(ShapePresetTypes)v).ToArray());
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) =>
        value is string s ? (ShapePresetTypes)(LineTypes)Enum.Parse(typeof(LineTypes), s.Trim(), true) : base.ConvertFrom(context, culture, value);
}

/// <summary>Writes a shape's nodes as a MATLAB (level 4) file: matrix "nodes" (x, y, section type per row) and "shape" (is junction, object type).</summary>
public class ShapeExporter
{
    public void ExportMatFile(string filePath, JunctionShape shape) => Export(filePath, shape, 1, n => (((JunctionNode)n).RelativePosition.X, ((JunctionNode)n).RelativePosition.Y, (int)((JunctionNode)n).SectionType));
    public void ExportMatFile(string filePath, RoadShape shape) => Export(filePath, shape, 0, n => (((RoadNode)n).RelativePosition.X, ((RoadNode)n).RelativePosition.Y, (int)((RoadNode)n).SectionType));

    private static void Export(string filePath, Shape shape, int isJunction, Func<INode, (double, double, int)> row)
    {
        var rows = shape.Nodes.Select(row).ToList();
        using var w = new BinaryWriter(File.Create(filePath));
        Write(w, "shape", 1, 2, new double[] { isJunction, (int)shape.ShapeObject.Type });
        var data = new double[rows.Count * 3];
        for (int i = 0; i < rows.Count; i++) { data[i] = rows[i].Item1; data[rows.Count + i] = rows[i].Item2; data[2 * rows.Count + i] = rows[i].Item3; }
        Write(w, "nodes", rows.Count, 3, data);
    }

    // MAT level 4 matrix: type (0 = little-endian doubles), rows, columns, imaginary flag, name length, name, column-major data
    private static void Write(BinaryWriter w, string name, int rows, int cols, double[] data)
    {
        foreach (int v in new[] { 0, rows, cols, 0, name.Length + 1 }) w.Write(v);
        w.Write(System.Text.Encoding.ASCII.GetBytes(name + "\0"));
        foreach (double d in data) w.Write(d);
    }
}

/// <summary>Reads a shape written by ShapeExporter, as a road or junction shape for the given network type.</summary>
public class ShapeImporter
{
    /// <summary>networkType Ivx gives a junction shape, others a road shape; changedNetworkType tells if the file held the other kind. Null if the file cannot be read.</summary>
    public IShape ImportMatFile(string filePath, RoadNetworkTypes networkType, out bool changedNetworkType)
    {
        changedNetworkType = false;
        try
        {
            var m = new Dictionary<string, (int Rows, int Cols, double[] Data)>();
            using (var r = new BinaryReader(File.OpenRead(filePath)))
                while (r.BaseStream.Position < r.BaseStream.Length)
                {
                    int type = r.ReadInt32(), rows = r.ReadInt32(), cols = r.ReadInt32(); r.ReadInt32(); int nameLength = r.ReadInt32();
                    if (type != 0) return null;
                    string name = System.Text.Encoding.ASCII.GetString(r.ReadBytes(nameLength)).TrimEnd('\0');
                    var data = new double[rows * cols];
                    for (int i = 0; i < data.Length; i++) data[i] = r.ReadDouble();
                    m[name] = (rows, cols, data);
                }
            if (!m.TryGetValue("nodes", out var nodes) || nodes.Cols < 2 || nodes.Rows < 2) return null;
            bool wantJunction = networkType == RoadNetworkTypes.Ivx || networkType == RoadNetworkTypes.Junction;
            bool fileJunction = m.TryGetValue("shape", out var head) && head.Data.Length > 0 && head.Data[0] == 1;
            changedNetworkType = m.ContainsKey("shape") && fileJunction != wantJunction;
            Shape shape = wantJunction ? new JunctionShape(null) : new RoadShape(null);
            if (head.Data?.Length > 1) shape.ChangeShapeObjectType((ShapeObjectTypes)(int)head.Data[1]);
            shape.SetNodes(Enumerable.Range(0, nodes.Rows).Select(i => (nodes.Data[i], nodes.Data[nodes.Rows + i], nodes.Cols > 2 ? (int)nodes.Data[2 * nodes.Rows + i] : 0)));
            return shape;
        }
        catch (IOException) { return null; }
    }
}

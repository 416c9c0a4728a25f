// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// RoadNetworkElement, what roads and junctions share (identity, position markers, objects, shapes, connection points).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>A road or a junction of a road network.</summary>
[DataContract]
public abstract class RoadNetworkElement : DetailedElement, IRoad
{
    [DataMember] private ObservableCollection<IPositionMarker> positionMarkers = new();
    [DataMember] private ObservableCollection<IEnvironmentObject> objects = new();
    [DataMember] private ObservableCollection<IShape> shapes = new();
    private ReadOnlyObservableCollectionWithPublicEvents<IPositionMarker> roPositionMarkers;
    private ReadOnlyObservableCollectionWithPublicEvents<IEnvironmentObject> roObjects;
    private ReadOnlyObservableCollectionWithPublicEvents<IShape> roShapes;
    [DataMember] private LineInterpretationTypes lineInterpretation;
    [DataMember] private Surface surfaceCondition = new();
    private bool isConnectionInProgress;

    /// <summary>Raised when a compound operation (move, connect, adapt) has finished and views should refresh.</summary>
    public event EventHandler AllOperationsFinishedHandler;

    /// <summary>The number the element's name ends with (e.g. "Road 3" → 3), else its unique ID.</summary>
    public int IDFromName
    {
        get
        {
            var m = Regex.Match(Name ?? string.Empty, @"(\d+)\s*$");
            return m.Success && int.TryParse(m.Groups[1].Value, out int id) ? id : ID;
        }
    }

    public LineInterpretationTypes LineInterpretation { get => lineInterpretation; set => SetProperty(ref lineInterpretation, value); }

    /// <summary>True while the element is moved or its connecting is shown.</summary>
    public bool IsConnectionInProgress { get => isConnectionInProgress; set => SetProperty(ref isConnectionInProgress, value); }

    /// <summary>Surface (friction and tire parameter) of the whole element.</summary>
    public Surface SurfaceCondition => surfaceCondition;

    public abstract IEnumerable<IConnectionPoint> ConnectionPointsExtended { get; }

    public ReadOnlyObservableCollectionWithPublicEvents<IPositionMarker> ReadOnlyPositionMarkers => roPositionMarkers ??= new(positionMarkers);
    public ReadOnlyObservableCollectionWithPublicEvents<IEnvironmentObject> ReadOnlyObjectList => roObjects ??= new(objects);
    public ReadOnlyObservableCollectionWithPublicEvents<IShape> ReadOnlyShapeList => roShapes ??= new(shapes);

    // --- what roads and junctions create differently
    /// <summary>A new position marker owned by this element (not yet added).</summary>
    protected abstract PositionMarker NewPositionMarker();
    /// <summary>A new environment object of the traffic object at (a, b): road s/d or junction x/y (not yet added).</summary>
    protected abstract EnvironmentObject NewEnvironmentObject(Guid trafficObjectId, double a, double b);
    /// <summary>A new shape owned by this element (not yet added).</summary>
    protected abstract IShape NewShape();
    /// <summary>Moves the whole element by (dx, dy) [m].</summary>
    public abstract void MoveBy(double dx, double dy);
    /// <summary>Rotates the whole element about (centerX, centerY) by angle [°], counter-clockwise.</summary>
    public abstract void RotateAbout(double centerX, double centerY, double angle);

    // --- position markers
    public IPositionMarker CreatePositionMarker()
    {
        var marker = NewPositionMarker();
        if (marker == null) return null;
        marker.Owner = this;
        positionMarkers.Add(marker);
        return marker;
    }

    public void DeletePositionMarker(IPositionMarker marker)
    {
        if (marker is PositionMarker pm && positionMarkers.Remove(marker)) pm.IsRemoved = true;
    }

    // --- environment objects
    public IEnvironmentObject CreateEnvironmentObject(Guid trafficObjectId, double a, double b)
    {
        var o = NewEnvironmentObject(trafficObjectId, a, b);
        return o == null ? null : AddEnvironmentObject(o);
    }

    public IEnvironmentObject AddEnvironmentObject(IEnvironmentObject environmentObject)
    {
        if (environmentObject is not EnvironmentObject o || objects.Contains(o)) return null;
        o.Owner = this;
        o.IsRemoved = false;
        if (o.ID <= 0 || objects.OfType<EnvironmentObject>().Any(x => x.ID == o.ID)) o.ID = NextObjectId();
        objects.Add(o);
        RefreshAvailableParents();
        return o;
    }

    public void DeleteEnvironmentObject(IEnvironmentObject environmentObject)
    {
        if (environmentObject is not EnvironmentObject o || !objects.Remove(o)) return;
        o.IsRemoved = true;
        foreach (var child in objects.OfType<EnvironmentObject>().Where(x => x.Parent == o)) child.Parent = null;
        RefreshAvailableParents();
    }

    private int NextObjectId() => objects.OfType<EnvironmentObject>().Select(x => x.ID).DefaultIfEmpty(0).Max() + 1;

    /// <summary>Every object of the element may be the parent of the others.</summary>
    internal void RefreshAvailableParents()
    {
        foreach (var o in objects.OfType<EnvironmentObject>())
            o.SetAvailableParents(objects.OfType<EnvironmentObject>().Where(x => x != o));
    }

    // --- shapes
    public IShape CreateShape()
    {
        var s = NewShape();
        return s == null ? null : AddShape(s);
    }

    public virtual IShape AddShape(IShape shape)
    {
        if (shape == null || shapes.Contains(shape)) return null;
        shapes.Add(shape);
        return shape;
    }

    public virtual void DeleteShape(IShape shape)
    {
        if (shapes.Remove(shape) && shape is PropertyReferenceContainer c) c.IsRemoved = true;
    }

    /// <summary>After a paste/deserialization: new identity, no connections.</summary>
    public virtual void ResetIDsAndLaneLinks()
    {
        NewID();
        foreach (var cp in ConnectionPointsExtended.OfType<ConnectionPoint>()) cp.ResetConnection();
    }

    /// <summary>Raises AllOperationsFinishedHandler.</summary>
    protected internal void RaiseAllOperationsFinished() => AllOperationsFinishedHandler?.Invoke(this, EventArgs.Empty);

    /// <summary>Moves and turns the element so that its connection point lies on (x, y) with heading angleZ [°].</summary>
    internal void PlaceConnectionPoint(ConnectionPoint cp, double x, double y, double angleZ)
    {
        var p = cp.AbsolutePosition;
        double turn = NetMath.Normalize(angleZ - p.AngleZ);
        if (Math.Abs(turn) > 1e-9) RotateAbout(p.ReadOnlyX, p.ReadOnlyY, turn);
        p = cp.AbsolutePosition;
        MoveBy(x - p.ReadOnlyX, y - p.ReadOnlyY);
    }

    /// <summary>After reading: owned objects get their owner back.</summary>
    [OnDeserialized]
    private void OnDeserializedRNE(StreamingContext c)
    {
        foreach (var m in positionMarkers.OfType<PositionMarker>()) m.Owner = this;
        foreach (var o in objects.OfType<EnvironmentObject>()) o.Owner = this;
        foreach (var cp in ConnectionPointsExtended?.OfType<ConnectionPoint>() ?? Enumerable.Empty<ConnectionPoint>()) cp.Owner = this;
        RefreshAvailableParents();
    }
}

// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// RoadNetwork, the root of the road data: roads, junctions, routes, what lies on them, settings and user signals.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

[DataContract]
public class RoadNetwork : DetailedElement
{
    [DataMember] private ObservableCollection<Road> roads = new();
    [DataMember] private ObservableCollection<Junction> junctions = new();
    [DataMember] private ObservableCollection<Route> routes = new();
    [DataMember] private UserSignalList userSignals = UserSignalList.CreateDefault();
    [DataMember] private int version = 1, regionId;
    [DataMember] private string countryCode = string.Empty, openDriveExportConfigurationPath = string.Empty;
    [DataMember] private InterpolationTypes heightInterpolation;
    [DataMember] private LineCurvatureLinkTypes lineCurvatureLink;
    [DataMember] private LineInterpretationTypes lineInterpretation;
    [DataMember] private TrafficTypes trafficType;

    private ObservableCollection<IPositionMarker> positionMarkers;
    private ObservableCollection<IEnvironmentObject> environmentObjects;
    private ObservableCollection<IV2XSignalGroup> signalGroups;
    private ReadOnlyObservableCollectionWithPublicEvents<IPositionMarker> roPositionMarkers;
    private ReadOnlyObservableCollectionWithPublicEvents<IEnvironmentObject> roEnvironmentObjects;
    private ReadOnlyObservableCollectionWithPublicEvents<IV2XSignalGroup> roSignalGroups;

    public RoadNetwork() => Attach();

    public ObservableCollection<Road> Roads => roads;
    public ObservableCollection<Junction> Junctions => junctions;
    public ObservableCollection<Route> Routes => routes;
    /// <summary>Roads and junctions.</summary>
    public IEnumerable<RoadNetworkElement> Elements => roads.Cast<RoadNetworkElement>().Concat(junctions);

    /// <summary>The position markers of all roads and junctions.</summary>
    public ReadOnlyObservableCollectionWithPublicEvents<IPositionMarker> ReadOnlyPositionMarkerList => roPositionMarkers;
    /// <summary>The environment objects of all roads and junctions.</summary>
    public ReadOnlyObservableCollectionWithPublicEvents<IEnvironmentObject> ReadOnlyEnvironmentObjectList => roEnvironmentObjects;
    /// <summary>The V2X signal groups of all junctions' traffic light controllers.</summary>
    public ReadOnlyObservableCollectionWithPublicEvents<IV2XSignalGroup> ReadOnlySignalGroupList => roSignalGroups;

    public UserSignalList UserSignals => userSignals;

    public int Version { get => version; set => SetProperty(ref version, value); }
    public InterpolationTypes HeightInterpolation { get => heightInterpolation; set => SetProperty(ref heightInterpolation, value); }
    public LineCurvatureLinkTypes LineCurvatureLink { get => lineCurvatureLink; set => SetProperty(ref lineCurvatureLink, value); }
    public TrafficTypes TrafficType { get => trafficType; set => SetProperty(ref trafficType, value); }
    public string OpenDriveExportConfigurationPath { get => openDriveExportConfigurationPath; set => SetProperty(ref openDriveExportConfigurationPath, value); }
    /// <summary>V2X country code (ISO/TS 14823).</summary>
    public string CountryCode { get => countryCode; set => SetProperty(ref countryCode, value); }
    /// <summary>V2X region ID.</summary>
    public int RegionID { get => regionId; set => SetProperty(ref regionId, value); }

    /// <summary>How lines are interpreted; set on every road and junction as well.</summary>
    public LineInterpretationTypes LineInterpretation
    {
        get => lineInterpretation;
        set
        {
            if (!SetProperty(ref lineInterpretation, value)) return;
            foreach (var e in Elements) e.LineInterpretation = value;
        }
    }

    // --- connecting
    public void ConnectRoadToNearPoints(Road road) => ConnectToNearPoints(road, 0.01, true);
    public void ConnectRoadToNearPoints(Road road, double range, bool checkTangentAngle) => ConnectToNearPoints(road, range, checkTangentAngle);
    public void ConnectJunctionToNearPoints(Junction junction) => ConnectToNearPoints(junction, 0.01, true);
    public void ConnectJunctionToNearPoints(Junction junction, double range, bool checkTangentAngle) => ConnectToNearPoints(junction, range, checkTangentAngle);

    /// <summary>Connects every free point of element to the nearest free point of another element within range [m]
    /// (facing it, if checkTangentAngle).</summary>
    public void ConnectToNearPoints(RoadNetworkElement element, double range, bool checkTangentAngle)
    {
        if (element == null) return;
        bool any = false;
        foreach (var cp in element.ConnectionPointsExtended.OfType<ConnectionPoint>().Where(c => !c.IsConnected).ToList())
        {
            var partner = Elements.Where(e => e != element).SelectMany(e => e.ConnectionPointsExtended.OfType<ConnectionPoint>())
                .Where(o => !o.IsConnected && cp.DistanceTo(o) <= range && (!checkTangentAngle || cp.FacesTowards(o)))
                .OrderBy(cp.DistanceTo).FirstOrDefault();
            if (partner == null) continue;
            cp.Connect(partner);
            any = true;
        }
        if (any) { element.RaiseAllOperationsFinished(); CheckRoutes(); }
    }

    /// <summary>Splits road at location into two roads; with offset [m] a gap of that length is left between them.</summary>
    public void SeperateRoadAt(Road road, SplineVector location, int zoomLevel, double offset)
    {
        if (road == null || location == null || !roads.Contains(road)) return;
        double s = road.CalculateLengthOnReferenceLine(location, zoomLevel);
        double length = road.Length, half = Math.Max(0, offset) / 2;
        if (s - half <= ConnectionPoint.Tolerance || s + half >= length - ConnectionPoint.Tolerance) return;

        var serializer = FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create();
        var second = serializer.Deserialize<Road>(serializer.Serialize(road));
        second.ResetIDsAndLaneLinks();
        second.Name = "Road " + (Elements.Select(e => e.IDFromName).DefaultIfEmpty(0).Max() + 1);

        var oldEnd = End(road);
        var endPartner = oldEnd?.CounterPart as ConnectionPoint;
        oldEnd?.Disconnect();
        road.RemoveLengthFromEnd(length - (s - half));
        second.RemoveLengthFromStart(s + half);
        KeepOnRoad(road, 0, s - half, 0);
        KeepOnRoad(second, s + half, length, s + half);
        roads.Insert(roads.IndexOf(road) + 1, second);
        if (endPartner != null) End(second)?.Connect(endPartner);
        if (half == 0) End(road)?.Connect(Start(second));
        road.RaiseAllOperationsFinished();
        CheckRoutes();
    }

    /// <summary>Deletes the markers, objects and shapes of road outside [from, to] and shifts the others by -shift along s.</summary>
    private static void KeepOnRoad(Road road, double from, double to, double shift)
    {
        bool Outside(double s) => s < from || s > to;
        foreach (var m in road.ReadOnlyPositionMarkers.OfType<RoadPositionMarker>().ToList())
            if (Outside(m.S)) road.DeletePositionMarker(m); else m.S -= shift;
        foreach (var o in road.ReadOnlyObjectList.OfType<RoadObject>().ToList())
            if (Outside(o.S)) road.DeleteEnvironmentObject(o); else o.S -= shift;
        foreach (var sh in road.ReadOnlyShapeList.OfType<RoadShape>().ToList())
            if (Outside(sh.S)) road.DeleteShape(sh); else sh.S -= shift;
    }

    private static RoadConnectionPoint Start(RoadNetworkElement road) =>
        road.ConnectionPointsExtended.OfType<RoadConnectionPoint>().FirstOrDefault(c => c.Location == RoadConnectionPointPositionTypes.Start);
    private static RoadConnectionPoint End(RoadNetworkElement road) =>
        road.ConnectionPointsExtended.OfType<RoadConnectionPoint>().FirstOrDefault(c => c.Location == RoadConnectionPointPositionTypes.End);

    /// <summary>Takes the user signals (alias, value, comment) over from a road network file.</summary>
    public void ImportUserSignalsFromRoadNetwork(string path)
    {
        RoadNetwork other;
        using (var stream = File.OpenRead(path))
            other = FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create().Deserialize<RoadNetwork>(stream);
        userSignals.CopyFrom(other.UserSignals);
    }

    // --- keeping the aggregated lists and the elements in step
    private void Attach()
    {
        roads ??= new(); junctions ??= new(); routes ??= new();
        userSignals ??= UserSignalList.CreateDefault();
        positionMarkers = new(); environmentObjects = new(); signalGroups = new();
        roPositionMarkers = new(positionMarkers); roEnvironmentObjects = new(environmentObjects); roSignalGroups = new(signalGroups);
        roads.CollectionChanged += Elements_CollectionChanged;
        junctions.CollectionChanged += Elements_CollectionChanged;
        routes.CollectionChanged += Routes_CollectionChanged;
        foreach (var e in Elements) AttachElement(e);
        foreach (var r in routes) ForwardShowPropertyReference(r, true);
        SyncLists();
    }

    private void Elements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null) foreach (RoadNetworkElement old in e.OldItems) DetachElement(old);
        if (e.NewItems != null) foreach (RoadNetworkElement added in e.NewItems) AttachElement(added);
        if (e.Action == NotifyCollectionChangedAction.Reset) foreach (var el in Elements) AttachElement(el);
        SyncLists();
        CheckRoutes();
    }

    private void AttachElement(RoadNetworkElement e)
    {
        DetachHandlers(e);
        e.IsRemoved = false;
        e.ReadOnlyPositionMarkers.CollectionChangedEvent += Element_ListChanged;
        e.ReadOnlyObjectList.CollectionChangedEvent += Element_ListChanged;
        e.AllOperationsFinishedHandler += Element_AllOperationsFinished;
        if (e is Junction j && j.TrafficLightController != null) j.TrafficLightController.SignalGroupList.CollectionChanged += Element_ListChanged;
    }

    private void DetachElement(RoadNetworkElement e)
    {
        if (Elements.Contains(e)) return;
        DetachHandlers(e);
        foreach (var cp in e.ConnectionPointsExtended.OfType<ConnectionPoint>()) cp.Disconnect();
        e.IsRemoved = true;
    }

    private void DetachHandlers(RoadNetworkElement e)
    {
        e.ReadOnlyPositionMarkers.CollectionChangedEvent -= Element_ListChanged;
        e.ReadOnlyObjectList.CollectionChangedEvent -= Element_ListChanged;
        e.AllOperationsFinishedHandler -= Element_AllOperationsFinished;
        if (e is Junction j && j.TrafficLightController != null) j.TrafficLightController.SignalGroupList.CollectionChanged -= Element_ListChanged;
    }

    private void Element_ListChanged(object sender, NotifyCollectionChangedEventArgs e) => SyncLists();

    private void Element_AllOperationsFinished(object sender, EventArgs e) => CheckRoutes();

    private void SyncLists()
    {
        Sync(positionMarkers, Elements.SelectMany(e => e.ReadOnlyPositionMarkers));
        Sync(environmentObjects, Elements.SelectMany(e => e.ReadOnlyObjectList));
        Sync(signalGroups, junctions.Where(j => j.TrafficLightController != null).SelectMany(j => j.TrafficLightController.SignalGroupList));
    }

    /// <summary>Makes target equal to wanted with single add/remove/move steps (so listeners see each change).</summary>
    private static void Sync<T>(ObservableCollection<T> target, IEnumerable<T> wanted)
    {
        var list = wanted.ToList();
        foreach (var gone in target.Where(t => !list.Contains(t)).ToList()) target.Remove(gone);
        for (int i = 0; i < list.Count; i++)
        {
            int at = target.IndexOf(list[i]);
            if (at < 0) target.Insert(i, list[i]);
            else if (at != i) target.Move(at, i);
        }
    }

    private void Routes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.OldItems != null) foreach (Route r in e.OldItems) { ForwardShowPropertyReference(r, false); r.IsRemoved = true; }
        if (e.NewItems != null) foreach (Route r in e.NewItems) { ForwardShowPropertyReference(r, true); r.IsRemoved = false; }
    }

    private void CheckRoutes()
    {
        foreach (var r in routes) r.CheckValidity();
    }

    [OnDeserialized]
    private void OnDeserializedNetwork(StreamingContext c) => Attach();
}

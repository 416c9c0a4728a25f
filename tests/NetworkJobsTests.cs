/*
 * Drives the road-network view manager through the jobs the host runs: opening a network,
 * inserting, connecting, splitting, positioning, selecting and deleting roads, group edits,
 * network settings, user signals, routes, aliases and description user data. Each test runs on the
 * Host base. As used here, Manager raises the host events and holds the selections, Network holds
 * the view-model roads and routes, Data holds the data network they wrap, and Grid records what
 * the property grid shows. Asserts check both the view model and the data under it, plus the
 * events and grid contents the host would see.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using torneTec.QuaraRia.ChartControl;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

public class NetworkJobsTests : Host
{
    [Fact]
    public void OpeningANetworkWrapsItsDataAndShowsItInTheGrid()
    {
        var loaded = new Data.RoadNetwork();
        loaded.Roads.Add(new Data.Road { Name = "A" });
        // Constructing the manager is enough to wrap the data network and put its view model into
        // the grid.
        var manager = new RoadNetworkViewManager(loaded);

        Assert.Same(manager.RoadNetwork, Grid.Shown);
        Assert.Equal("A", Assert.Single(manager.RoadNetwork.RoadHandler).Name);
        // A road added to the data list after wrapping still shows up in RoadNetworkItems, so the
        // view model tracks later additions to the data collection.
        loaded.Roads.Add(new Data.Road { Name = "B" });
        Assert.Equal(new[] { "A", "B" }, manager.RoadNetwork.RoadNetworkItems.Select(r => r.Name));
        // This manager was created by the test itself, so the test disposes it here.
        manager.Dispose();
    }

    [Fact]
    public void ConnectingARoadAsksForARedraw()
    {
        // Road(300, 50) starts the second road away from the first road's end, so it begins
        // unconnected.
        VMRoad a = Road(0), b = Road(300, 50);
        var redraws = new List<object>();
        // Collects the sender of each redraw request, so any request counts as long as the connect
        // raises at least one.
        Manager.UserInterfaceUpdate += (s, e) => redraws.Add(s);

        Start(b).MoveAndConnect(End(a));

        Assert.NotEmpty(redraws);
    }

    [Fact]
    public void ALongRunOperationSuppressesRedrawsAndSelectionEvents()
    {
        VMRoad a = Road(0), b = Road(300, 50);
        int events = 0;
        Manager.UserInterfaceUpdate += (s, e) => events++;
        Manager.SelectionChanged += (s, e) => events++;

        // With the flag set, neither UserInterfaceUpdate nor SelectionChanged may fire, although
        // the connect and the selection change would otherwise raise them; the grid still follows
        // the selection.
        Manager.IsLongRunOperationActive = true;
        Start(b).MoveAndConnect(End(a));
        Manager.SelectedConnectionPoints.Add(Start(b));

        Assert.Equal(0, events);
        Assert.Same(Start(b), Grid.Shown);
    }

    [Fact]
    public void ClosingEmptiesTheGridAndLeavesTheData()
    {
        Road(0);
        // The grid holds a foreign object next to a road view model, so disposal must remove only
        // the network's own objects and keep the host's.
        Grid.SelectedObjects = new object[] { "host object", Network.RoadHandler[0] };

        Manager.Dispose();

        Assert.Equal(new object[] { "host object" }, Grid.SelectedObjects);
        Assert.Null(Manager.RoadNetwork);
        // The data network outlives the manager: its road stays, and the next line adds to the
        // data list after the manager is gone, with no assert after it.
        Assert.Single(Data.Roads);
        Data.Roads.Add(new Data.Road());
    }

    [Fact]
    public void OpeningARoadViewHandsTheRoadToTheHost()
    {
        var road = Road(0);
        RoadViewManager view = null;
        // OpenRoadView passes the road and its shapes to the host; this handler builds a
        // RoadViewManager from them as the host would.
        Manager.OpenRoadView += (r, shapes) => view = new RoadViewManager(r, Manager.RoadNetwork);

        Manager.OpenRoad(road);
        Assert.Same(road, Grid.Shown);

        // Once the road view is closed and the selection emptied, a refresh falls back to showing
        // the network.
        view.Dispose();
        Manager.SelectedRoadsOrJunctions.Clear();
        Manager.RefreshProperties();
        Assert.Same(Network, Grid.Shown);
    }

    [Fact]
    public void ShowingAnAliasReferenceNamesTheRoadItLivesOn()
    {
        var road = Road(0);
        var data = Data.Roads[0];

        // ShowAliases takes a property name and data objects carrying an alias, and returns
        // entries pairing each with its view model and owner; a road's marker and segment both
        // report the road view model as owner.
        var shown = ShowAliases("Name", data, (Data.PositionMarker)data.CreatePositionMarker(), data.Segments[0]);

        Assert.Equal(new object[] { road, road.PositionMarkers[0], road.SegmentHandler.Segments[0] }, shown.Select(e => e.ViewModel));
        Assert.All(shown, e => Assert.Same(road, e.Owner));
    }

    [Fact]
    public void InsertingARoadWhoseStartMeetsAnEndConnectsThem()
    {
        int redraws = 0;
        Manager.UserInterfaceUpdate += (s, e) => redraws++;
        var first = Road(0);

        // The 100-long first road ends at x 100, where Road(100) starts the second, so inserting
        // it connects the two.
        var second = Road(100);

        Assert.Equal(new[] { "Road 1", "Road 2" }, Data.Roads.Select(r => r.Name));
        Assert.Equal(100, Data.Roads[1].StartParameter.X);
        Assert.Same(End(first), Start(second).CounterPart);
        Assert.True(Start(second).IsConnected);
        // Each insert makes the new road the only selection and the grid's object, so after the
        // second insert only the second road remains selected.
        Assert.Same(second, Assert.Single(Manager.SelectedRoadsOrJunctions));
        Assert.Same(second, Grid.Shown);
        // One redraw request per inserted road, hence exactly two.
        Assert.Equal(2, redraws);
    }

    [Fact]
    public void DeletingTheSelectedRoadRemovesItFromDataAndView()
    {
        // messages records road messages raised from here on; deleting one of two roads raises
        // none (compare deleting every road in NetworkRulesTests).
        var messages = FreshRoadMessages();
        VMRoad a = Road(0), b = Road(100);
        Manager.SelectedRoadsOrJunctions.Clear();
        // Inserting b left it selected, so the selection is cleared first to delete only a.
        Manager.SelectedRoadsOrJunctions.Add(a);

        Assert.True(Manager.CanExecuteCutOrDelete());
        Manager.ExecuteDelete();

        Assert.Equal("Road 2", Assert.Single(Data.Roads).Name);
        Assert.Same(b, Assert.Single(Network.RoadNetworkItems));
        // Deleting a also drops the connection on b's start, which was attached to a's end.
        Assert.False(Start(b).IsConnected);
        Assert.Empty(messages.Messages);
    }

    [Fact]
    public void AGroupShowsAndSetsWhatTheSelectedRoadsShare()
    {
        VMRoad a = Road(0), b = Road(0, 50);
        // Both roads end up in the selection, so the group built next acts on a and b together.
        Manager.SelectedRoadsOrJunctions.Add(a);
        Manager.SelectedRoadsOrJunctions.Add(b);
        var shapes = new DiagramShapeGroup(0, 0, 100, 50);
        var group = new VMRoadNetworkElementGroup(Manager, shapes);
        int changed = 0;
        group.ObjectChanged += (s, e) => changed++;

        // Setting RoadType on the group writes it to every selected road; because road type is
        // stored in the description, both data descriptions end up equal.
        group.RoadType = "Motorway";
        // Setting X moves the shape group so that the centre of its bounds sits at 80, and reading
        // group.X returns that centre.
        group.X = 80;

        Assert.Equal("Motorway", a.RoadType);
        Assert.Equal(a.Description, Data.Roads[1].Description);
        Assert.Equal(80, shapes.Bounds.Center.X);
        Assert.Equal(80, group.X);
        // The two edits together raise exactly one ObjectChanged.
        Assert.Equal(1, changed);
        // Connections is one of the properties the group does not offer in the grid.
        Assert.DoesNotContain("Connections", TypeDescriptor.GetProperties(group).Cast<PropertyDescriptor>().Select(p => p.Name));
    }

    [Fact]
    public void PositioningARoadMovesTheDataAndConnectsIt()
    {
        VMRoad a = Road(0), b = Road(300, 50);
        var changes = new List<string>();
        b.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

        b.SetPosition(90, 0, 0);
        // SetPosition puts the start at x 90 and SetPositionOffset adds 10 to it, so the data
        // start ends at (100, 0, 0), right on a's end at x 100; ConnectRoadToNearPoints then links
        // the two.
        b.SetPositionOffset(10, 0);
        Network.ConnectRoadToNearPoints(b);

        Assert.Equal((100d, 0d, 0d), (Data.Roads[1].StartParameter.X, Data.Roads[1].StartParameter.Y, Data.Roads[1].StartParameter.Tangent));
        Assert.Contains("Position.X", changes);
        Assert.Same(End(a), Start(b).CounterPart);
    }

    [Fact]
    public void SplittingARoadAddsTheSecondPartConnected()
    {
        var road = Road(0);

        // Splitting the 100-long road at x 40 leaves the first part 40 long and adds a new road
        // whose start is connected to the first part's end.
        Network.SeperateRoadAt(road, new VMSplineVector(new Data.SplineVector(40, 0, 0)), 0);

        Assert.Equal(2, Network.RoadHandler.Count);
        Assert.Equal(40, Data.Roads[0].Length, 3);
        Assert.Same(End(road), Start(Network.RoadHandler[1]).CounterPart);
        // A second call at the same point with the last argument 1 leaves the road count at two.
        Network.SeperateRoadAt(road, new VMSplineVector(new Data.SplineVector(40, 0, 0)), 1);
        Assert.Equal(2, Network.RoadHandler.Count);
    }

    [Fact]
    public void ConnectingAndDisconnectingRoads()
    {
        VMRoad a = Road(0), b = Road(300, 50);

        Start(b).MoveAndConnect(End(a));
        // MoveAndConnect moves b's start onto a's end at (100, 0) and sets the counterparts on
        // both sides.
        Assert.Equal((100d, 0d), (b.Position.X, b.Position.Y));
        Assert.Same(Start(b), End(a).CounterPart);

        // Disconnect clears both sides: a's end loses its counterpart and b's start is no longer
        // connected.
        Start(b).Disconnect();
        Assert.Null(End(a).CounterPart);
        Assert.False(Start(b).IsConnected);
    }

    [Fact]
    public void SelectingAnObjectShowsItInTheGrid()
    {
        var road = Road(0);
        var events = new List<(RoadNetworkSelectionTypes, RoadNetworkSelectionTypes)>();
        Manager.SelectionChanged += (s, e) => events.Add((e.OldSelection, e.NewSelection));

        // The road inserted by Road(0) was the selection, so adding a connection point clears the
        // roads and raises one change from RoadOrJunction to ConnectionPoint.
        Manager.SelectedConnectionPoints.Add(Start(road));

        Assert.Same(Start(road), Grid.Shown);
        Assert.Empty(Manager.SelectedRoadsOrJunctions);
        Assert.Equal((RoadNetworkSelectionTypes.RoadOrJunction, RoadNetworkSelectionTypes.ConnectionPoint), Assert.Single(events));

        // ShowProperties drops the point selection, shows the network and brings the grid to the
        // front once.
        Manager.ShowProperties();
        Assert.Empty(Manager.SelectedConnectionPoints);
        Assert.Same(Network, Grid.Shown);
        Assert.Equal(1, Grid.BroughtToFront);
    }

    [Fact]
    public void NetworkSettingsEditedInTheGridReachTheData()
    {
        var road = Road(0);
        var properties = TypeDescriptor.GetProperties(Network);
        var changes = new List<string>();
        Network.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

        // Each edit goes through the PropertyDescriptor as the grid would; LineInterpretation is
        // also pushed down to the existing road and its last lane section and raises
        // PropertyChanged.
        properties["Author"].SetValue(Network, "Ann");
        properties["LineInterpretation"].SetValue(Network, VMLineInterpretationTypes.ISO);
        properties["HeightInterpolation"].SetValue(Network, VMInterpolationTypes.Cubic);

        Assert.Equal("Ann", Data.Author);
        Assert.Equal(LineInterpretationTypes.ISO, Data.LineInterpretation);
        Assert.Equal(VMLineInterpretationTypes.ISO, road.LineInterpretation);
        Assert.Equal(VMLineInterpretationTypes.ISO, road.LaneSectionHandler.LaneSections.Last().LineInterpretationType);
        Assert.Equal(InterpolationTypes.Cubic, Data.HeightInterpolation);
        Assert.Contains("LineInterpretation", changes);
        // Name cannot be edited in the grid.
        Assert.True(properties["Name"].IsReadOnly);
    }

    [Fact]
    public void ImportedUserSignalsAppearInTheGrid()
    {
        var other = new Data.RoadNetwork();
        // A second network with an alias on its user signal at index 3 is serialized to a
        // temporary file, which the import then reads.
        other.UserSignals[3].Alias = "Imported";
        var path = Path.GetTempFileName();
        using (var file = File.Create(path))
            FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create().Serialize(other).WriteTo(file);

        // what the ImportUserSignals button runs once its file dialog returns a path (Mono's file dialog is not run here)
        Data.ImportUserSignalsFromRoadNetwork(path);
        File.Delete(path);

        // The signals are read through the grid descriptor and the grid list type, so the import
        // is checked as the grid would see it.
        var signals = (IPropertyGridBaseList)TypeDescriptor.GetProperties(Network)["UserSignals"].GetValue(Network);
        Assert.Equal("Imported", ((VMUserSignal)signals.Item(3)).Alias);
    }

    [Fact]
    public void RemovingAMarkerAndAnObjectFromTheNetworkView()
    {
        var road = Road(0);
        road.AddPositionMarker();
        road.AddRoadObject(Guid.NewGuid(), 10, 0);

        // Removing through the manager empties both the network view lists and the road's data
        // lists.
        Manager.RemovePositionMarker(Assert.Single(Network.PositionMarkers));
        Manager.RemoveTrafficObject(Assert.Single(Network.TrafficObjects));

        Assert.Empty(Network.PositionMarkers);
        Assert.Empty(Network.TrafficObjects);
        Assert.Empty(Data.Roads[0].ReadOnlyPositionMarkers);
        Assert.Empty(Data.Roads[0].ReadOnlyObjectList);
    }

    [Fact]
    public void ARouteFollowsConnectedRoads()
    {
        VMRoad a = Road(0), b = Road(100);
        int routeChanges = 0;
        Network.RouteChanged += (s, e) => routeChanges++;
        VMRoute requested = null;
        Manager.RouteRequest += (s, r) => requested = r;

        Network.AddRoute(VMRoute.Create());
        var route = Assert.Single(Network.Routes);
        route.Add(Start(a));
        // Start(b) is the only follower of a's start because b is connected at a's end.
        Assert.Same(Start(b), Assert.Single(route.Followers));
        route.Add(Start(b));
        Manager.FireRouteRequest(route);

        Assert.Equal(2, route.RouteSections.Count);
        Assert.True(route.IsValid);
        // Two sections of 100 each give a route length of 200.
        Assert.Equal(200, route.Length, 3);
        // AddRoute and the two Add calls together raise RouteChanged twice.
        Assert.Equal(2, routeChanges);
        // FireRouteRequest hands the host the route with IsEdit set.
        Assert.True(requested.IsEdit);

        // RemoveRoute removes the route from both the view model and the data network.
        Network.RemoveRoute(route);
        Assert.Empty(Network.Routes);
        Assert.Empty(Data.Routes);
    }

    [Fact]
    public void AnAliasIsAddedAndRemovedThroughTheContextMenu()
    {
        var road = Road(0);
        int changed = 0;
        road.ObjectChanged += (s, e) => changed++;

        var menu = road.GetContextMenuItems("Author").ToList();
        // Remove alias is disabled while the property has no alias.
        Assert.Equal(new[] { "Copy", Text("XGrid_ContextMenu_AddAlias"), Text("XGrid_ContextMenu_RemoveAlias") }, menu.Select(i => i.Text));
        Assert.False(menu[2].Enabled);
        // Add alias stores a property reference named after the property on the data road.
        menu[1].PerformAction();
        Assert.Equal("Author", Data.Roads[0].ReadOnlyPropertyReferenceList.Single().PropertyName);

        var remove = road.GetContextMenuItems("Author").Last();
        Assert.True(remove.Enabled);
        remove.PerformAction();
        Assert.Empty(Data.Roads[0].ReadOnlyPropertyReferenceList);
        // At least two change events are expected, one for each alias action, with extra events
        // allowed.
        Assert.True(changed >= 2);
    }

    [Fact]
    public void OpenDriveUserDataIsWrittenIntoTheDescription()
    {
        var road = Road(0);

        road.RoadType = "Motorway";
        road.Country = "DE";
        road.UnitSpeed = "km/h";
        road.UserDataCollection.Add(new VMUserData { Code = "c", Value = "v" });
        road.LaneTypeCollection.Add(new VMLaneType { Index = -1, Type = "Driving", Speed = 50 });

        // Each setter rewrites the data description as %Key="value" pairs: road type lowercased,
        // km/h written as kmh, user data as code;value, and lane type as index;type;speed with the
        // type lowercased.
        Assert.Equal("%RoadType=\"motorway\" %Country=\"DE\" %UnitSpeed=\"kmh\" %UserData=\"c;v\" %LaneType=\"-1;driving;50\"", Data.Roads[0].Description);
    }

    [Fact]
    public void AHeightStepAtAConnectionIsShownNotOk()
    {
        VMRoad a = Road(0), b = Road(300, 50);
        // A height point with H 2 is put first in a's height list; the consistency check reports
        // this as a height step at the connection.
        Data.Roads[0].Heights.Insert(0, new Data.Height { H = 2 });
        Start(b).MoveAndConnect(End(a));

        Assert.Equal(Text("Label_NotOk"), GridText(Start(b), "Consistency"));
        var error = new DevExpress.XtraEditors.DXErrorProvider.ErrorInfo();
        Start(b).GetError(error);
        Assert.Contains(Text("Label_Consistency_HeightPoint"), error.ErrorText);

        // AdaptFromCounterPart returns true, and afterwards b's start reports a consistent state.
        Assert.True(Start(b).AdaptFromCounterPart());
        Assert.True(Start(b).Consistency.State);
    }
}

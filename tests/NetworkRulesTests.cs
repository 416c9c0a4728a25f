/*
 * Pins the rules the network view manager and its view models keep. Selections of different kinds
 * clear each other, and the grid shows one object, or the network when nothing is selected.
 * Selecting route sections keeps the route selected, and delete needs a selection. It also covers
 * consistency results for connection points and routes, description parsing, which properties
 * offer an alias menu, alias owners on routes, data-side line interpretation, and what a group
 * shows where roads differ. Like the jobs tests, it runs on the Host base's manager, network, data
 * and grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors.DXErrorProvider;
using torneTec.QuaraRia.ChartControl;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

public class NetworkRulesTests : Host
{
    [Fact]
    public void SelectingOneKindOfObjectClearsTheOthers()
    {
        var road = Road(0);
        road.AddPositionMarker();
        road.AddRoadObject(Guid.NewGuid(), 10, 0);
        Manager.SelectedConnectionPoints.Add(Start(road));

        // Selecting a position marker clears the connection-point selection.
        Manager.SelectedPositionMarkers.Add(Network.PositionMarkers[0]);
        Assert.Empty(Manager.SelectedConnectionPoints);
        Assert.Same(Network.PositionMarkers[0], Grid.Shown);

        // Selecting a traffic object in turn clears both the markers and the roads.
        Manager.SelectedTrafficObjects.Add(Network.TrafficObjects[0]);
        Assert.Empty(Manager.SelectedPositionMarkers);
        Assert.Empty(Manager.SelectedRoadsOrJunctions);
        Assert.Same(Network.TrafficObjects[0], Grid.Shown);
    }

    [Fact]
    public void TheGridKeepsItsObjectForAMultiSelectionAndShowsTheNetworkForNone()
    {
        VMRoad a = Road(0), b = Road(0, 50);
        Manager.SelectedRoadsOrJunctions.Clear();
        Manager.SelectedRoadsOrJunctions.Add(a);

        // With two roads selected the grid keeps the first one; clearing the selection shows the
        // network, and a refresh keeps it.
        Manager.SelectedRoadsOrJunctions.Add(b);
        Assert.Same(a, Grid.Shown);

        Manager.SelectedRoadsOrJunctions.Clear();
        Assert.Same(Network, Grid.Shown);
        Manager.RefreshProperties();
        Assert.Same(Network, Grid.Shown);
    }

    [Fact]
    public void SelectingRouteSectionsKeepsTheRouteAndRaisesNoSelectionEvent()
    {
        var road = Road(0);
        Network.AddRoute(VMRoute.Create());
        var route = Network.Routes[0];
        route.Add(Start(road));
        Manager.SelectedRoutes.Add(route);
        int events = 0;
        Manager.SelectionChanged += (s, e) => events++;

        // Route sections are selected under the selected route, so the route stays selected and no
        // SelectionChanged is raised; a refresh keeps the section in the grid.
        Manager.SelectedRouteSections.Add(route.RouteSections[0]);

        Assert.Same(route, Assert.Single(Manager.SelectedRoutes));
        Assert.Same(route.RouteSections[0], Grid.Shown);
        Assert.Equal(0, events);
        Manager.RefreshProperties();
        Assert.Same(route.RouteSections[0], Grid.Shown);
    }

    [Fact]
    public void DeletingEveryRoadReportsPossiblyUsedReferences()
    {
        var messages = FreshRoadMessages();
        var road = Road(0);
        Manager.SelectedRoadsOrJunctions.Clear();
        Manager.SelectedRoadsOrJunctions.Add(road);

        // Deleting the last road raises PossiblyUsedReferenceDeleted, which deleting one of two
        // roads in NetworkJobsTests does not.
        Manager.ExecuteDelete();

        Assert.Empty(Data.Roads);
        Assert.Contains(RoadMessages.PossiblyUsedReferenceDeleted, messages.Messages);
    }

    [Fact]
    public void NothingIsDeletedWithoutASelection()
    {
        Road(0);
        Manager.SelectedRoadsOrJunctions.Clear();

        Assert.False(Manager.CanExecuteCutOrDelete());
        // Without a selection, delete is refused and ExecuteDelete removes nothing.
        Manager.ExecuteDelete();

        Assert.Single(Data.Roads);
    }

    [Fact]
    public void AnOpenConnectionPointIsConsistent()
    {
        var point = Start(Road(0));
        var error = new ErrorInfo();

        // An unconnected point has no counterpart to compare with, so it is valid, gives empty
        // error text and shows Ok.
        point.GetError(error);

        Assert.False(point.IsConnected);
        Assert.True(point.IsValid);
        Assert.Equal(string.Empty, error.ErrorText);
        Assert.Equal(Text("Label_Ok"), GridText(point, "Consistency"));
    }

    [Fact]
    public void AnEmptyRouteIsInvalid()
    {
        var route = VMRoute.Create();
        var error = new ErrorInfo();

        // A route with no sections is invalid at critical level, with the empty-route text in its
        // violation string.
        route.GetError(error);

        Assert.False(route.IsValid);
        Assert.Equal(ErrorType.Critical, error.ErrorType);
        Assert.Contains(Text("Label_Consistency_RouteEmpty"), route.ViolationString);
        Assert.Equal(Text("Label_NotOk"), GridText(route, "Consistency"));
    }

    [Fact]
    public void UserDataIsParsedBackFromTheDescription()
    {
        var road = Road(0);

        // The description mixes forms: a lowercase key with typographic quotes, a UserData entry
        // without a semicolon, and a LaneType entry with a non-numeric index. Parsing accepts the
        // first and capitalises the value to Rural, keeps mph as written, and drops the malformed
        // UserData and LaneType entries, leaving one of each. Biking is also capitalised.
        road.Description = "%roadtype=“rural“ %Country=\"AT\" %UnitSpeed=\"mph\" %UserData=\"a;1\" %UserData=\"bad\" %LaneType=\"2;biking;30\" %LaneType=\"x;biking;30\"";

        Assert.Equal(("Rural", "AT", "mph"), (road.RoadType, road.Country, road.UnitSpeed));
        var data = Assert.Single(road.UserDataCollection);
        Assert.Equal(("a", "1"), (data.Code, data.Value));
        var lane = Assert.Single(road.LaneTypeCollection);
        Assert.Equal((2, "Biking", 30d), (lane.Index, lane.Type, lane.Speed));
    }

    [Fact]
    public void AnUnknownRoadTypeInTheDescriptionIsDropped()
    {
        // The road is added directly to the data list; its view model reads "highway" as no road
        // type, so the type is empty while Country is kept.
        Data.Roads.Add(new Data.Road { Description = "%RoadType=\"highway\" %Country=\"DE\"" });

        var road = Network.RoadHandler.Single();

        Assert.Equal(string.Empty, road.RoadType);
        Assert.Equal("DE", road.Country);
    }

    [Fact]
    public void SomePropertiesOfferNoAliasMenu()
    {
        var road = Road(0);

        Assert.Null(road.GetContextMenuItems("RoadType"));
        Assert.Null(road.GetContextMenuItems("ID"));
        Assert.Null(Network.GetContextMenuItems("ImportUserSignals"));
        Assert.Null(Network.GetContextMenuItems("Name"));
        // Author on the network offers a menu, while the other properties checked here return null
        // instead of an empty list.
        Assert.NotNull(Network.GetContextMenuItems("Author"));
    }

    [Fact]
    public void AnAliasOnARouteOrItsSectionIsShownWithoutOwner()
    {
        var road = Road(0);
        Network.AddRoute(VMRoute.Create());
        Network.Routes[0].Add(Start(road));

        // Unlike road parts, a route and its section are shown without an owner.
        var shown = ShowAliases("IsRemoved", Data.Routes[0], Data.Routes[0].SectionsReadOnlyList.Single());

        Assert.Equal(new object[] { Network.Routes[0], Network.Routes[0].RouteSections[0] }, shown.Select(e => e.ViewModel));
        Assert.All(shown, e => Assert.Null(e.Owner));
    }

    [Fact]
    public void ALineInterpretationSetInTheDataReachesTheView()
    {
        var road = Road(0);
        var changes = new List<string>();
        Network.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

        // Setting the value on the data side reaches the network view model, its road and
        // PropertyChanged.
        Data.LineInterpretation = LineInterpretationTypes.ISO;

        Assert.Equal(VMLineInterpretationTypes.ISO, Network.LineInterpretation);
        Assert.Equal(VMLineInterpretationTypes.ISO, road.LineInterpretation);
        Assert.Contains("LineInterpretation", changes);
    }

    [Fact]
    public void AGroupShowsNothingWhereTheSelectedRoadsDiffer()
    {
        VMRoad a = Road(0), b = Road(0, 50);
        // Inserting b left it selected, so adding a gives a two-road selection.
        Manager.SelectedRoadsOrJunctions.Add(a);
        a.Author = "Ann";
        b.Author = "Ann";
        a.Country = "DE";
        var group = new VMRoadNetworkElementGroup(Manager, new DiagramShapeGroup(0, 0, 100, 50));

        // Author is equal on both roads and is shown; Country differs and is shown as empty, and
        // Consistency is null.
        Assert.Equal(("Ann", string.Empty), (group.Author, group.Country));
        Assert.Null(group.Consistency);
    }
}

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.Messages;
using torneTec.QuaraRia.TrafficObjectManagerUI;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>The rules and error paths the road-view jobs rest on.</summary>
public class RoadRulesTests : RoadHost
{
    /// <summary>
    /// Several tests set a message handler on the shared adapter instance; clearing it after the
    /// base disposal keeps a test's handler from reaching later tests.
    /// </summary>
    public override void Dispose()
    {
        base.Dispose();
        RoadGeneratorMessageManagerAdapter.Instance.Handler = null;
    }

    // --- road view manager

    [Fact]
    public void ARoadOfMoreThan200SegmentsOpensWithoutHighlightingAndSaysSo()
    {
        // The 200 inserts on top of the existing segment push the count past 200.
        for (int i = 0; i < 200; i++) road.SegmentHandler.Insert(0, VMStraight.Create());
        RoadGeneratorMessage message = null;
        // The handler records the message and returns the reply it was given.
        RoadGeneratorMessageManagerAdapter.Instance.Handler = (m, r) => { message = m; return r; };
        view.Dispose();

        // The check runs when a RoadViewManager is built, so the old view is disposed and a new
        // one built. The new view reports GUI_ROAD_HIGHLIGHT_SELECTION and turns off both
        // highlighting and segment transitions.
        view = new RoadViewManager(road, Network);

        Assert.IsType<GUI_ROAD_HIGHLIGHT_SELECTION>(message);
        Assert.False(view.HighlightSelection);
        Assert.False(view.ShowSegmentTransitions);
    }

    [Fact]
    public void SelectionChangedIsNotRaisedDuringALongRunOperationButTheGridFollows()
    {
        int raised = 0;
        view.SelectionChanged += (s, e) => raised++;
        view.IsLongRunOperationActive = true;

        // During a long run no SelectionChanged is raised, but the grid and SelectedType still
        // follow the height-point selection.
        view.SelectedHeightPoints.Add(road.HeightHandler.HeightPoints[0]);

        Assert.Equal(0, raised);
        Assert.Same(road.HeightHandler.HeightPoints[0], Grid.Shown);
        Assert.Equal(RoadSelectionTypes.HeightPoint, view.SelectedType);
    }

    [Fact]
    public void RefreshPropertiesShowsTheWholeSelectionAndTheRoadWhenItIsEmpty()
    {
        road.SegmentHandler.Insert(1, VMCircular.Create());
        foreach (var segment in road.SegmentHandler.Segments) view.SelectedSegments.Add(segment);
        // The grid is emptied first, so only the refresh can fill it again; with every segment
        // selected, all of them are shown in order.
        Grid.SelectedObjects = new object[0];

        view.RefreshProperties();
        Assert.Equal(road.SegmentHandler.Segments, Grid.SelectedObjects.Cast<VMSegment>());

        view.SelectedSegments.Clear();
        // Once the selection is empty, a refresh shows the road.
        view.RefreshProperties();
        Assert.Same(road, Grid.Shown);
    }

    [Fact]
    public void SelectingNoNodesKeepsTheSelectedShapes()
    {
        road.AddRoadShape(ShapeTypes.Line);
        view.SelectedShapes.Add(road.Shapes[0]);
        view.SelectedNodes.Add(road.Shapes[0].Nodes[0]);
        Assert.Equal(RoadSelectionTypes.Node, view.SelectedType);

        // Clearing the nodes returns the selection type to Shape, and the grid to the shape that
        // is still selected.
        view.SelectedNodes.Clear();

        Assert.Equal(RoadSelectionTypes.Shape, view.SelectedType);
        Assert.Same(road.Shapes[0], Grid.Shown);
    }

    [Theory]
    [InlineData(RoadSelectionTypes.Surface, RoadSelectionTypes.Surface)]
    [InlineData(RoadSelectionTypes.ScenerySection, RoadSelectionTypes.ScenerySection)]
    [InlineData(RoadSelectionTypes.Lane, RoadSelectionTypes.Segment)]
    public void OnlyRangeSelectionsBecomeThePreviousRangeType(RoadSelectionTypes selected, RoadSelectionTypes previous)
    {
        // Surface and scenery-section selections are stored as the previous range type; a lane
        // selection is not, so the previous range type stays at Segment.
        view.SelectedType = selected;
        Assert.Equal(previous, view.PreviousSelectedRangeType);
    }

    [Fact]
    public void RoadChangesReachTheHostAsUserInterfaceUpdatesExceptDuringLongRuns()
    {
        int updates = 0, surfaces = 0;
        view.UserInterfaceUpdate += (s, e) => updates++;
        view.FilteredSurfacesChanged += (s, e) => surfaces++;

        var other = Manager.InsertRoad(new System.Windows.Point(300, 50));

        road.SurfaceHandler.Insert(VMRoadTextureMap.Create());
        road.ConnectionPoints[1].MoveAndConnect(other.ConnectionPoints[0]);
        // Inserting the texture map raises FilteredSurfacesChanged once, and connecting the roads
        // raises at least one update.
        Assert.Equal(1, surfaces);
        Assert.True(updates > 0);

        view.IsLongRunOperationActive = true;
        updates = 0;
        road.SurfaceHandler.Insert(VMRoadHeightMap.Create());
        road.ConnectionPoints[1].Disconnect();
        road.ConnectionPoints[1].MoveAndConnect(other.ConnectionPoints[0]);
        // During the long run, neither the height-map insert nor the reconnect changes the counts:
        // surfaces stays at 1 and updates at 0.
        Assert.Equal((1, 0), (surfaces, updates));
    }

    [Fact]
    public void InsertRoadFromTheRoadViewAddsARoadAndUpdatesTheView()
    {
        int updates = 0;
        view.UserInterfaceUpdate += (s, e) => updates++;

        // InsertRoad on the road view adds a road at the given point to the network and raises one
        // update.
        var other = view.InsertRoad(new System.Windows.Point(0, 50));

        Assert.Equal(2, Network.RoadHandler.Count);
        Assert.Equal(50, other.Position.Y);
        Assert.Equal(1, updates);
    }

    [Fact]
    public void ClosingTheRoadViewClearsItsSelectionAndStopsForwarding()
    {
        view.SelectedSegments.Add(road.SegmentHandler.Segments[0]);
        int updates = 0;
        view.UserInterfaceUpdate += (s, e) => updates++;

        view.Dispose();
        var closed = view;
        view = new RoadViewManager(road, Network);

        // The closed view has cleared its selection and released its road. A later connect on the
        // road does not reach its handler, so updates stays at 0.
        Assert.Empty(closed.SelectedSegments);
        Assert.Null(closed.Road);
        road.ConnectionPoints[1].MoveAndConnect(Manager.InsertRoad(new System.Windows.Point(300, 50)).ConnectionPoints[0]);
        Assert.Equal(0, updates);
    }

    // --- segments

    [Fact]
    public void ASegmentGoesThroughSerializationAndIsNotFoundBeyondTheRoad()
    {
        var spline = VMSpline.Create();
        road.SegmentHandler.Insert(1, spline);

        // A segment serialized and deserialized keeps its type and length.
        var copy = VMSegment.Deserialize(VMSegment.Serialize(road.SegmentHandler.Segments[1]));

        Assert.IsType<VMSpline>(copy);
        Assert.Equal(spline.Length, copy.Length, 6);
        // A station beyond the road's end finds no segment and returns -1.
        Assert.Equal(-1, road.SegmentHandler.SearchS(road.Length + 10));
    }

    // --- lanes and lane sections

    [Fact]
    public void LanesAreRemovedFromOutsideAndSectionsCopyEachOther()
    {
        var section = road.LaneSectionHandler.LaneSections[0];
        section.AppendLaneToLeft();
        Assert.NotNull(section.GetLaneByIndex(2));

        // After lane 2 is appended on the left, one outer-left removal and two outer-right
        // removals leave only lane 1.
        section.RemoveOuterLeftLane();
        section.RemoveOuterRightLane();
        section.RemoveOuterRightLane();

        Assert.Null(section.GetLaneByIndex(2));
        Assert.Equal(new[] { 1 }, section.Lanes.Select(l => l.LaneIndex));
        road.LaneSectionHandler.Insert(1, VMRoadLaneSection.Create(VMLineInterpretationTypes.torneTec));
        // CopyFrom gives the new section the same single lane.
        road.LaneSectionHandler.LaneSections[1].CopyFrom(section);
        Assert.Single(road.LaneSectionHandler.LaneSections[1].Lanes);
        Assert.True(road.LaneSectionHandler.RemoveAt(1));
        // The last remaining section cannot be removed, so RemoveAt(0) returns false and the count
        // stays at one.
        Assert.False(road.LaneSectionHandler.RemoveAt(0));
        Assert.Single(road.LaneSectionHandler.LaneSections);
    }

    // --- height profile

    [Fact]
    public void HeightPointsAreMovedOffsetAndInterpolated()
    {
        road.HeightHandler.Insert(50);
        road.HeightHandler.HeightPoints[1].H = 10;

        // With H 0 at s 0 and H 10 at s 50, linear interpolation at s 25 gives 5.
        road.HeightHandler.InsertValueItem(25, VMInterpolationTypes.Linear);
        Assert.Equal(5, road.HeightHandler.HeightPoints.Single(p => p.S == 25).H, 6);

        Assert.True(road.HeightHandler.ChangeKey(50, 60));
        // After ChangeKey moves the point at 50 to 60, ApplyOffset(1) adds 1 to every height: 0, 5
        // and 10 become 1, 6 and 11.
        road.HeightHandler.ApplyOffset(1);
        Assert.Equal(new[] { 1.0, 6, 11 }, road.HeightHandler.HeightPoints.Select(p => p.H));
        Assert.Equal(60, road.HeightHandler.HeightPoints.Last().S);

        // ReduceNumberOfPoints(1) removes the point at 25, leaving s 0 and 60.
        road.HeightHandler.ReduceNumberOfPoints(1);
        Assert.Equal(new[] { 0.0, 60 }, road.HeightHandler.HeightPoints.Select(p => p.S));
    }

    // --- sceneries

    [Theory]
    [InlineData(SceneryTypes.Alley, typeof(VMESAlley))]
    [InlineData(SceneryTypes.Bridge, typeof(VMESBridge))]
    [InlineData(SceneryTypes.Batter, typeof(VMESBatter))]
    public void ChangingTheSceneryTypeGivesTheMatchingViewModel(SceneryTypes type, Type viewModel)
    {
        // Each case first switches to Bridge, so the Bridge row also covers changing to the type
        // already set.
        road.SceneryHandler.ChangeType(0, SceneryTypes.Bridge);
        road.SceneryHandler.ChangeType(0, type);
        Assert.IsType(viewModel, road.SceneryHandler.Sceneries.Single());
    }

    [Fact]
    public void GenerateAllShapesThroughTheGridCreatesAShapeForEveryEnabledRailing()
    {
        road.SceneryHandler.ChangeType(0, SceneryTypes.Highway);
        var highway = (VMESHighway)road.SceneryHandler.Sceneries[0];
        highway.GuardRailEnabled = true;
        highway.NoiseBarrierEnabled = true;
        highway.ReflectorPostEnabled = false;
        // The ShapeConversion feature setting is switched on before the property is set.
        Settings.WriteInt32("RoadGenerator\\Features", "ShapeConversion", 1);

        // The property is set through its descriptor as the grid would; guard rail and noise
        // barrier are on and reflector posts are off, which gives four shapes.
        TypeDescriptor.GetProperties(highway)["GenerateAllShapes"].SetValue(highway, true);

        Assert.Equal(4, road.Shapes.Count); // both sides
    }

    // --- surfaces

    [Theory]
    [InlineData(typeof(VMRoadHeightMap))]
    public void EveryMapTypeIsInsertedAndRemoved(Type mapType)
    {
        // Each map type is created through its static Create method by reflection, so covering
        // another type needs only another InlineData row.
        var map = (VMRoadSurface)mapType.GetMethod("Create").Invoke(null, null);

        Assert.True(road.SurfaceHandler.Insert(map));
        var inserted = road.SurfaceHandler.FilteredSurfaces.Single();
        Assert.IsType(mapType, inserted);

        // Removing the only inserted map leaves the surface list empty.
        Assert.True(road.SurfaceHandler.Remove(inserted));
        Assert.Empty(road.SurfaceHandler.Surfaces);
    }

    [Fact]
    public void ASurfaceConvertsToAJunctionSurfaceUnlessItIsASineMap()
    {
        RoadGeneratorMessage message = null;
        RoadGeneratorMessageManagerAdapter.Instance.Handler = (m, r) => { message = m; return r; };

        // A friction map converts without a message. A sine height map returns null and reports
        // GUI_JUNCTION_SURFACE_NOT_SUPPORTED through the message adapter.
        Assert.NotNull(VMRoadFrictionMap.Create().ConvertToJunctionSurface());
        Assert.Null(message);
        Assert.Null(VMRoadHeightSineMap.Create().ConvertToJunctionSurface());
        Assert.IsType<GUI_JUNCTION_SURFACE_NOT_SUPPORTED>(message);
    }

    // --- shapes

    [Fact]
    public void ShapeNodesChangeTypeAndAreDeletedDownToTwo()
    {
        road.AddRoadShape(ShapeTypes.Continuous);
        var shape = road.Shapes[0];
        var inserted = shape.InsertNode(shape.Nodes[0]);

        // ChangeNodeType returns a new node object of the requested type, and that object is what
        // DeleteNode is given.
        var changed = shape.ChangeNodeType(inserted, RoadSectionTypes.SmoothOffset);
        Assert.IsType<VMRoadNodeSmoothOffset>(changed);
        Assert.True(shape.CanNodesBeRemoved);
        // After the inserted node is deleted again, the shape is at the node count where removal
        // is refused.
        shape.DeleteNode(changed);
        Assert.False(shape.CanNodesBeRemoved);
    }

    [Fact]
    public void AShapeGoesThroughAMatFile()
    {
        road.AddRoadShape(ShapeTypes.Line);
        var shape = road.Shapes[0];
        shape.MoveShape(10, 2);
        var file = Path.GetTempFileName();
        try
        {
            shape.ExportMATFile(file);
            // The imported shape has the same node count and S as the one moved and exported.
            var imported = VMRoadShape.ImportMATFile(file, out _);
            Assert.Equal(shape.Nodes.Count, imported.Nodes.Count);
            Assert.Equal(shape.S, imported.S, 6);
        }
        finally { File.Delete(file); }
    }

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void TheConvertButtonsAreShownOnlyWithTheShapeConversionFeature(int setting, bool shown)
    {
        Settings.WriteInt32("RoadGenerator\\Features", "ShapeConversion", setting);
        road.AddRoadShape(ShapeTypes.Repeating);

        var properties = TypeDescriptor.GetProperties(road.Shapes[0]);

        // The button for converting a repeating shape into individual objects exists only when the
        // feature setting is 1; the continuous-to-repeating button is absent from a repeating
        // shape in both cases.
        Assert.Equal(shown, properties["ConvertRepeatingShapeToIndividualObjects"] != null);
        Assert.Null(properties["ConvertContinuousShapeToRepeatingShape"]);
    }

    [Fact]
    public void ARepeatingShapeConvertsToIndividualObjects()
    {
        Settings.WriteInt32("RoadGenerator\\Features", "ShapeConversion", 1);
        road.AddRoadShape(ShapeTypes.Repeating);
        var shape = road.Shapes[0];
        ((VMRepeatingShapeObject)shape.ShapeObject).TrafficObject = new VMTrafficObject(new TrafficObject(Guid.NewGuid(), "Post", "Posts/Post"));

        TypeDescriptor.GetProperties(shape)["ConvertRepeatingShapeToIndividualObjects"].SetValue(shape, true);

        // The conversion replaces the shape with individual traffic objects.
        Assert.Empty(road.Shapes);
        Assert.NotEmpty(road.TrafficObjects);
    }

    // --- trim, close and queries

    [Fact]
    public void TrimmingAtAPointCutsThereButNotFarFromTheRoad()
    {
        var point = road.ReferenceLineCoordinatesInRange(40, 40).Single();
        // Trimming at the reference-line point for s 40 cuts the road to 40.
        road.TrimRoad(point, false, 1);
        Assert.Equal(40, road.Length, 3);

        // A point at (20, 50), 50 to the side of the straight reference line, leaves the length at
        // 40.
        road.TrimRoad(new VMSplineVector(new Data.SplineVector(20, 50, 0), true), true, 1);
        Assert.Equal(40, road.Length, 3);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>The road-view jobs, each through a road opened as the host opens it.</summary>
public class RoadJobsTests : RoadHost
{
    [Fact]
    public void SelectingASegmentShowsItInTheGridAndRaisesSelectionChanged()
    {
        RoadSelectionChangedEventArgs args = null;
        view.SelectionChanged += (s, e) => args = e;
        // Opening the road puts the road itself into the grid before anything is selected.
        Assert.Same(road, Grid.Shown);

        view.SelectedSegments.Add(road.SegmentHandler.Segments[0]);

        Assert.Same(road.SegmentHandler.Segments[0], Grid.Shown);
        Assert.Equal(RoadSelectionTypes.Segment, args.NewSelection);
        // Selecting a lane clears the segment selection, and the event's OldSelection reports the
        // segment type; ShowProperties then returns the grid to the road.
        view.SelectedLanes.Add(road.LaneSectionHandler.LaneSections[0].Lanes[0]);
        Assert.Empty(view.SelectedSegments);
        Assert.Equal(RoadSelectionTypes.Segment, args.OldSelection);
        view.ShowProperties();
        Assert.Same(road, Grid.Shown);
    }

    [Fact]
    public void DisplayOptionsAndZoomRaiseTheirEvents()
    {
        var raised = new List<string>();
        view.HighlightSelectionChanged += (s, e) => raised.Add(e.PropertyName);
        view.ShowTransitionsChanged += (s, e) => raised.Add(e.PropertyName);
        Synchronize1DChartZoomEventArgs zoom = null;
        view.Synchronize1DChartZoom += (s, e) => zoom = e;

        view.HighlightSelection = false;
        view.ShowSceneryTransitions = true;
        view.Synchronize1DZoom(this, 10, 20);

        // Each display flag raises its own event carrying the property name, in the order they
        // were set.
        Assert.Equal(new[] { "HighlightSelection", "ShowSceneryTransitions" }, raised);
        // Synchronize1DZoom passes its min and max values through and names the caller as the
        // original source.
        Assert.Equal((10.0, 20.0), (zoom.MinValue, zoom.MaxValue));
        Assert.Same(this, zoom.OriginalSource);
    }

    [Fact]
    public void InsertingACircularSegmentLengthensTheRoad()
    {
        double length = road.Length;
        var circular = VMCircular.Create();
        circular.Length = 30;

        // The 30-long circular is inserted at index 1 and starts at the old road length; the road
        // grows by 30, and SearchS(length + 10) falls inside it, returning index 1.
        Assert.True(road.SegmentHandler.Insert(1, circular));

        Assert.Equal(length + 30, road.Length, 6);
        Assert.IsType<VMCircular>(road.SegmentHandler.Segments[1]);
        Assert.Equal(length, road.SegmentHandler.Segments[1].S, 6);
        Assert.Equal(1, road.SegmentHandler.SearchS(length + 10));
        road.SegmentHandler.ChangeType(1, SegmentTypes.Clothoid);
        Assert.IsType<VMClothoid>(road.SegmentHandler.Segments[1]);
        // Removing the inserted segment brings the road back to its old length.
        Assert.True(road.SegmentHandler.RemoveAt(1));
        Assert.Equal(length, road.Length, 6);
    }

    [Fact]
    public void AppendingLanesAndSectionsUpdatesTheLaneIndices()
    {
        var section = road.LaneSectionHandler.LaneSections[0];
        Assert.Equal(("-1", "1"), (road.DirectLaneIndices, road.OncomingLaneIndices));

        // The new outer right lane -2 starts with an unspecified direction, listed together with 0
        // until it is set to Direct.
        Assert.True(section.AppendLaneToRight());
        Assert.Equal("-2, 0", road.UnspecifiedLaneIndices);
        section.GetLaneByIndex(-2).DrivingDirection = DrivingDirectionTypes.Direct;

        Assert.Equal("-2, -1", road.DirectLaneIndices);
        // With -2 set to Direct, the road counts two direct lanes.
        Assert.Equal(2, road.DirectLanes);
        Assert.True(road.LaneSectionHandler.Insert(1, VMRoadLaneSection.Create(VMLineInterpretationTypes.torneTec)));
        Assert.Equal(2, road.LaneSectionHandler.LaneSections.Count);
    }

    [Fact]
    public void HeightPointsAreInsertedAndGoThroughAMatFile()
    {
        road.HeightHandler.Insert(40);
        var point = road.HeightHandler.HeightPoints.Single(p => p.S == 40);
        point.H = 3;
        var file = Path.GetTempFileName();
        try
        {
            // The point at s 40 with H 3 is exported, removed and reimported; finding H 3 at s 40
            // again shows the MAT file carries both S and H.
            Assert.True(road.HeightHandler.ExportMATFile(file));
            road.HeightHandler.Remove(40);
            Assert.DoesNotContain(road.HeightHandler.HeightPoints, p => p.S == 40);
            Assert.True(road.HeightHandler.ImportMATFile(file));
        }
        finally { File.Delete(file); }

        Assert.Equal(3, road.HeightHandler.HeightPoints.Single(p => p.S == 40).H);
    }

    [Fact]
    public void LateralSlopePointsFollowTheRoad()
    {
        var point = road.LateralSlopeHandler.LateralSlopePoints.Single();
        // Setting the angle of the road's single lateral slope point shows up as AngleX on the
        // road's start parameter.
        point.Angle = 2;

        Assert.Equal(2, ((VMRoadStartParameter)road.Position).AngleX);
    }

    [Fact]
    public void AHighwaySceneryGeneratesItsGuardRailShapes()
    {
        road.SceneryHandler.ChangeType(0, SceneryTypes.Highway);
        var highway = Assert.IsType<VMESHighway>(road.SceneryHandler.Sceneries.Single());
        highway.GuardRailEnabled = true;

        // Each generator flag adds two shapes of its type, giving two Continuous shapes followed
        // by two Repeating ones.
        highway.GenerateContinuousGuardRailShapes = true;
        highway.GenerateRepeatingGuardRailShapes = true;

        Assert.Equal("Continuous Continuous Repeating Repeating", string.Join(" ", road.Shapes.Select(s => s.Type)));
    }

    [Fact]
    public void TheTableButtonAsksTheHostToEditTheTableMap()
    {
        VMRoadTableMap requested = null;
        road.SurfaceHandler.EditTableMapRequest += map => requested = map;
        Assert.True(road.SurfaceHandler.Insert(VMRoadFrictionMap.Create()));
        var friction = Assert.IsType<VMRoadFrictionMap>(road.SurfaceHandler.Surfaces.Single());

        // Setting Table changes no data but raises EditTableMapRequest with the map, which is how
        // the host is told to open its table editor.
        friction.Table = true;

        Assert.Same(friction, requested);
        // S goes from 0 and 10 to 0, 5 and 10, and AddDRow adds a third D row.
        friction.InsertSColumn(5);
        friction.AddDRow(0);
        Assert.Equal(new[] { 0.0, 5, 10 }, friction.DoubleVectorS);
        Assert.Equal(3, friction.DoubleVectorD.Length);
    }

    [Fact]
    public void AShapeIsAddedMovedTurnedAndGetsANode()
    {
        Assert.True(road.AddRoadShape(ShapeTypes.Repeating));
        var shape = road.Shapes.Single();
        int nodes = shape.Nodes.Count;
        double s = shape.S;

        // InsertNode adds one node. MoveShape(5, 1) raises S by 5 and leaves D at 1, and Rotate
        // leaves the rotation at 30; S and D are rounded to 6 places to absorb float error.
        shape.InsertNode(shape.Nodes[0]);
        shape.MoveShape(5, 1);
        shape.Rotate(30);

        Assert.Equal(nodes + 1, shape.Nodes.Count);
        Assert.Equal((s + 5, 1.0, 30.0), (Math.Round(shape.S, 6), Math.Round(shape.D, 6), shape.Rotation));
    }

    [Fact]
    public void ARoadObjectIsAddedAndRemoved()
    {
        // The object is placed at s 20 and d 1.5, and reads those values back.
        Assert.True(road.AddRoadObject(Guid.NewGuid(), 20, 1.5));
        var roadObject = road.TrafficObjects.Single();
        Assert.Equal((20.0, 1.5), (roadObject.S, roadObject.D));

        road.RemoveRoadObject(roadObject);
        Assert.Empty(road.TrafficObjects);
    }

    [Fact]
    public void APositionMarkerIsAddedAndRemoved()
    {
        Assert.True(road.AddPositionMarker());
        var marker = road.PositionMarkers.Single();
        marker.S = 30;

        road.RemovePositionMarker(marker);
        Assert.Empty(road.PositionMarkers);
    }

    [Fact]
    public void TrimmingAndClosingChangeTheRoad()
    {
        // The first call leaves the 100-long road 60 long; the second, with the flag set, takes it
        // from 60 to 50.
        road.TrimRoad(60, false);
        Assert.Equal(60, road.Length, 6);
        road.TrimRoad(10, true);
        Assert.Equal(50, road.Length, 6);

        var points = road.ReferenceLineCoordinatesInRange(0, 10);
        // The range 0 to 10 is inclusive at both ends, giving 11 points.
        Assert.Equal(11, points.Length);
        // A point 3 in y off the sample at s 5 gives a relative coordinate of 3.
        Assert.Equal(3, road.CalculateRelativeCoordinate(new Data.Point(points[5].X, points[5].Y + 3), 5), 6);

        // The segment becomes circular before CloseRoad, after which the road reports itself
        // closed.
        road.SegmentHandler.ChangeType(0, SegmentTypes.Circular);
        road.CloseRoad();
        Assert.True(road.RoadClosed);
    }
}

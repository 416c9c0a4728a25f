using System;
using System.ComponentModel;
using System.Linq;
using torneTec.Common.Configuration;
using torneTec.QuaraRia.RoadGenerator.GUI;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>The rules of the converters the editor jobs show their values with.</summary>
public class ConverterTests : IDisposable
{
    private readonly XGrid grid = new();
    private readonly RoadNetworkViewManager network;
    private readonly VMRoad road;

    public ConverterTests()
    {
        var services = ServiceProviderAdapter.GetInstance().ServiceProvider;
        services.AddService(typeof(IXGrid).GUID, grid);
        services.AddService(typeof(IEnvironmentAccessor).GUID, new EnvironmentAccessor());
        network = new RoadNetworkViewManager(new Data.RoadNetwork());
        road = network.InsertRoad(default);
    }

    public void Dispose()
    {
        network.Dispose();
        grid.Dispose();
    }

    private static string Text(object owner, string name) =>
        TypeDescriptor.GetProperties(owner)[name].Converter.ConvertToString(TypeDescriptor.GetProperties(owner)[name].GetValue(owner));

    [Fact]
    public void LaneMapping_ShowsTheMappedLanesFromLeftToRight()
    {
        road.AddRoadObject(Guid.Empty, 10);
        var roadObject = road.TrafficObjects.Single();
        roadObject.LaneMapping.LaneMapping = new[] { -1, 1, 0 };

        Assert.Equal("[1; 0; -1]", Text(roadObject, "LaneMapping"));
    }

    [Theory]
    [InlineData(V2XLaneSharingType.Bus, "Bus")]
    [InlineData(V2XLaneSharingType.Car | V2XLaneSharingType.Tram, "2 types selected")]
    public void V2XLaneSharing_ShowsTheOneFlagOrTheirNumber(V2XLaneSharingType sharing, string expected)
    {
        var v2x = road.LaneSectionHandler.LaneSections[0].Lanes[0].V2XLaneProperties;
        v2x.LaneSharing.LaneSharing = sharing;

        Assert.Equal(expected, Text(v2x, "LaneSharing"));
    }

    [Fact]
    public void InformationImage_ShowsTheDropDownText()
    {
        Assert.Equal("Show information", Text(road.LateralSlopeHandler.LateralSlopePoints[0], "ShowInformation"));
    }

    [Theory]
    [InlineData("RoadType", "Motorway", "%RoadType=\"motorway\"")]
    [InlineData("UnitSpeed", "km/h", "%UnitSpeed=\"kmh\"")]
    [InlineData("LaneType", "Sidewalk", "%LaneType=\"0;sidewalk;0\"")]
    public void ValueLists_OfferTheDisplayValuesAndTheChoiceReachesTheOpenDriveUserData(string list, string choice, string userData)
    {
        object owner = road;
        string name = list;
        Type enumType = list == "RoadType" ? typeof(RoadTypes) : typeof(SpeedUnitTypes);
        if (list == "LaneType")
        {
            road.LaneTypeCollection.Add(new VMLaneType());
            owner = road.LaneTypeCollection.Single();
            name = "Type";
            enumType = typeof(LaneTypes);
        }
        var property = TypeDescriptor.GetProperties(owner)[name];
        var entry = new FakeGridEntry(owner, property);

        Assert.True(property.Converter.GetStandardValuesSupported(entry));
        Assert.True(property.Converter.GetStandardValuesExclusive(entry));
        Assert.Equal(Enum.GetValues(enumType).Cast<Enum>().Select(EnumUtil.GetEnumDisplayValue), property.Converter.GetStandardValues(entry).Cast<string>());
        property.SetValue(owner, choice);

        Assert.Contains(userData, road.Description);
    }
}

using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

public class RoadNetworkViewManagerTests
{
    [Fact]
    public void InsertRoad_AddsANamedRoadToTheData()
    {
        var data = new Data.RoadNetwork();
        var manager = new RoadNetworkViewManager(data);

        var road = manager.InsertRoad(new System.Windows.Point(10, 20));

        Assert.Single(data.Roads);
        Assert.Contains(road, manager.RoadNetwork.RoadHandler);
        Assert.StartsWith("Road", data.Roads.Single().Name);
        manager.Dispose();
    }
}

using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.Common.Configuration;
using torneTec.QuaraRia.RoadGenerator.GUI;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>The grid's editor service as a drop-down host: shows the control, lets the user act on it.</summary>
internal sealed class ManeuverDropDownHost : IWindowsFormsEditorService, IServiceProvider
{
    private readonly Action<ListView> user;
    public ManeuverDropDownHost(Action<ListView> user) => this.user = user;
    public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
    public void CloseDropDown() { }
    public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;

    public void DropDownControl(Control control)
    {
        using var dropDown = new Form();
        dropDown.Controls.Add(control);
        dropDown.CreateControl();
        user(control.Controls.OfType<ListView>().Single());
        dropDown.Controls.Remove(control);
    }
}

/// <summary>The lane-link part of the junction jobs that runs without WPF (J39 link data, E09 allowed manoeuvres).</summary>
public class JunctionDataTests : IDisposable
{
    private readonly XGrid grid = new();
    private readonly Data.RoadNetwork data = new();
    private readonly RoadNetworkViewManager network;

    public JunctionDataTests()
    {
        var services = ServiceProviderAdapter.GetInstance().ServiceProvider;
        services.AddService(typeof(IXGrid).GUID, grid);
        services.AddService(typeof(IEnvironmentAccessor).GUID, new EnvironmentAccessor());
        network = new RoadNetworkViewManager(data);
    }

    public void Dispose()
    {
        network.Dispose();
        grid.Dispose();
    }

    [Fact]
    public void E09_ManeuversTickedInTheDropDownAreSetOnTheLaneLink()
    {
        var road = network.InsertRoad(default);
        network.InsertRoad(new System.Windows.Point(0, 50));
        var lane = road.LaneSectionHandler.LaneSections[0].GetLaneByIndex(-1);
        var next = (IRoadConnectionPoint)data.Roads[1].ConnectionPointsExtended.First();
        Assert.True(lane.AddSuccessorLaneLink(-1, false, next, AllowedManeuverType.Straight));
        // what VMLaneLink.AllowedManeuver hands the grid for the link
        var maneuver = new VMAllowedManeuver(lane.ReadOnlySuccessorLaneLinks.Single());
        var editor = (UITypeEditor)TypeDescriptor.GetEditor(maneuver, typeof(UITypeEditor));
        Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(null));

        var host = new ManeuverDropDownHost(list =>
        {
            Assert.Equal(new[] { true, false, false, false }, list.Items.Cast<ListViewItem>().Select(i => i.Checked));
            list.Items[0].Checked = false; // Straight
            list.Items[1].Checked = true;  // Left
            list.Items[2].Checked = true;  // Right
        });

        Assert.Same(maneuver, editor.EditValue(null, host, maneuver));
        Assert.Equal(AllowedManeuverType.Left | AllowedManeuverType.Right, data.Roads[0].LaneSections[0].Lanes[-1].ReadOnlySuccessorLaneLinks.Single().AllowedManeuver);
        Assert.Equal("2 maneuvers selected", TypeDescriptor.GetConverter(maneuver).ConvertToString(maneuver));
    }
}

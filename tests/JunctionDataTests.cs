/*
 * Checks that a lane link's allowed manoeuvres pass through the property-grid machinery. The type
 * converter gives the display text and the UITypeEditor opens a drop-down. The ticks a simulated
 * user changes in that drop-down's ListView are written back to the stored lane link.
 * FakeGridEntry stands in for the grid's edit service and runs its User callback on the drop-down
 * control.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using Xunit;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>The lane-link part of the junction jobs that runs without WPF (allowed manoeuvres).</summary>
public class JunctionDataTests : Host
{
    [Fact]
    public void ManeuversTickedInTheDropDownAreSetOnTheLaneLink()
    {
        var lane = Road(0).LaneSectionHandler.LaneSections[0].GetLaneByIndex(-1);
        Road(0, 50);
        var next = (IRoadConnectionPoint)Data.Roads[1].ConnectionPointsExtended.First();
        // The link allows only Straight, so the converter first reads "Straight" and only the
        // first of the four list items starts ticked.
        Assert.True(lane.AddSuccessorLaneLink(-1, false, next, AllowedManeuverType.Straight));
        // what VMLaneLink.AllowedManeuver hands the grid for the link
        var maneuver = new VMAllowedManeuver(lane.ReadOnlySuccessorLaneLinks.Single());
        Assert.Equal("Straight", TypeDescriptor.GetConverter(maneuver).ConvertToString(maneuver));
        var editor = (UITypeEditor)TypeDescriptor.GetEditor(maneuver, typeof(UITypeEditor));
        Assert.Equal(UITypeEditorEditStyle.DropDown, editor.GetEditStyle(null));
        var grid = new FakeGridEntry(null, null)
        {
            User = dropDown =>
            {
                var list = FakeGridEntry.Find<ListView>(dropDown);
                Assert.Equal(new[] { true, false, false, false }, list.Items.Cast<ListViewItem>().Select(i => i.Checked));
                list.Items[0].Checked = false; // Straight
                list.Items[1].Checked = true;  // Left
                list.Items[2].Checked = true;  // Right
            }
        };

        Assert.Same(maneuver, editor.EditValue(null, grid, maneuver));
        // The value is read from the data road rather than the view model, which shows the edit
        // reached the stored link and not just a wrapper.
        Assert.Equal(AllowedManeuverType.Left | AllowedManeuverType.Right, Data.Roads[0].LaneSections[0].Lanes[-1].ReadOnlySuccessorLaneLinks.Single().AllowedManeuver);
        Assert.Equal("2 maneuvers selected", TypeDescriptor.GetConverter(maneuver).ConvertToString(maneuver));
    }
}

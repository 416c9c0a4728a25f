/*
 * Drives each property-grid editor the way the grid would. FakeGridEntry.Edit finds the property's
 * UITypeEditor, checks its edit style, and runs EditValue with the entry as both context and
 * editor service. A callback acts on the shown drop-down, and the returned value is then set back
 * on the owner. Each test then checks the view model, the underlying data, or the text the grid's
 * converter shows through GridText. Each test starts from the Host's fresh network plus one road
 * inserted at x = 0. Converter tests pass a FakeGridEntry directly as the ITypeDescriptorContext.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>The property-grid editor jobs through the editors, converters and objects the grid gets.</summary>
public class EditorTests : Host
{
    private readonly VMRoad road;

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own network and road.
    /// </summary>
    public EditorTests() => road = Road(0);

    /// <summary>
    /// Ticks every item of the first ListView found anywhere under the drop-down control.
    /// </summary>
    private static void TickAll(Control dropDown)
    {
        foreach (ListViewItem item in FakeGridEntry.Find<ListView>(dropDown).Items) item.Checked = true;
    }

    /// <summary>
    /// Finds the new object by its s, so two objects on one road need different s values or Single
    /// throws.
    /// </summary>
    private VMRoadObject AddRoadObject(double s)
    {
        road.AddRoadObject(Guid.Empty, s);
        return road.TrafficObjects.Single(o => o.S == s);
    }

    [Fact]
    public void TickedLanesAreMappedAndSwitchingLaneMappingOffClosesTheDropDown()
    {
        var roadObject = AddRoadObject(10);
        roadObject.UseLaneMapping = true;

        var entry = FakeGridEntry.Edit(roadObject, "LaneMapping", dropDown =>
        {
            TickAll(dropDown);
            // Switching lane mapping off while the drop-down is open must make the editor call
            // CloseDropDown, counted once below.
            roadObject.UseLaneMapping = false;
        });

        Assert.IsType<LaneMappingUC>(entry.Shown);
        // The new road's lanes have the indices -1, 0 and 1, and ticking all of them maps all
        // three.
        Assert.Equal(new[] { -1, 0, 1 }, roadObject.LaneMapping.LaneMapping.OrderBy(i => i));
        Assert.Equal(1, entry.Closed);
        // The converter lists the mapped indices from highest to lowest, separated by "; ".
        Assert.Equal("[1; 0; -1]", GridText(roadObject, "LaneMapping"));
    }

    [Fact]
    public void LaneMappingRefusesAnEleventhLane()
    {
        var section = road.LaneSectionHandler.LaneSections[0];
        // The section gains five lanes on each side. With the road's three lanes that makes 13
        // indices, of which ticking all keeps only 10 mapped and 10 ticked.
        for (int i = 0; i < 5; i++) { section.AppendLaneToLeft(); section.AppendLaneToRight(); }
        var roadObject = AddRoadObject(10);

        var entry = FakeGridEntry.Edit(roadObject, "LaneMapping", TickAll);

        Assert.Equal(13, roadObject.LaneMapping.LaneIndices.Count);
        Assert.Equal(10, roadObject.LaneMapping.LaneMapping.Length);
        Assert.Equal(10, FakeGridEntry.Find<ListView>(entry.Shown).CheckedItems.Count);
    }

    [Fact]
    public void TickedLaneSharingFlagsAreSetAndTheLastOneStays()
    {
        var v2x = road.LaneSectionHandler.LaneSections[0].Lanes[0].V2XLaneProperties;

        FakeGridEntry.Edit(v2x, "LaneSharing", dropDown =>
        {
            var items = FakeGridEntry.Find<ListView>(dropDown).Items.Cast<ListViewItem>().ToList();
            ListViewItem Item(V2XLaneSharingType type) => items.Single(i => (V2XLaneSharingType)i.Tag == type);
            Item(V2XLaneSharingType.Bus).Checked = true;
            // With Car unticked, Bus is the only ticked flag, so the following untick is undone
            // and Bus stays checked.
            Item(V2XLaneSharingType.Car).Checked = false;
            Item(V2XLaneSharingType.Bus).Checked = false;
            Assert.True(Item(V2XLaneSharingType.Bus).Checked);
        });

        Assert.Equal(V2XLaneSharingType.Bus, v2x.LaneSharing.LaneSharing);
        // A single flag is shown by its name.
        Assert.Equal("Bus", GridText(v2x, "LaneSharing"));
    }

    [Fact]
    public void SeveralLaneSharingFlagsAreShownAsTheirNumber()
    {
        var v2x = road.LaneSectionHandler.LaneSections[0].Lanes[0].V2XLaneProperties;
        v2x.LaneSharing.LaneSharing = V2XLaneSharingType.Car | V2XLaneSharingType.Tram;

        // Two flags are shown as their count instead of their names.
        Assert.Equal("2 types selected", GridText(v2x, "LaneSharing"));
    }

    [Fact]
    public void ClickedTextureIsWrittenToTheFrictionMap()
    {
        var frictionMap = new Data.FrictionMap<Data.RoadMapPoint>();
        road.SurfaceHandler.Insert(new VMRoadFrictionMap(frictionMap));
        var map = road.SurfaceHandler.Surfaces.OfType<VMRoadFrictionMap>().Single();
        SingleImage texture = null;

        var entry = FakeGridEntry.Edit(map, "TextureType", dropDown =>
        {
            // The last CheckBox carries its SingleImage in Tag. OnMouseClick is protected on
            // Control, so a left click at (5, 5) is delivered through reflection.
            var button = dropDown.Controls.OfType<CheckBox>().Last();
            texture = (SingleImage)button.Tag;
            typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        });

        Assert.Equal(1, entry.Closed);
        // A non-zero value lets the next check tell the clicked texture apart from the enum's zero
        // value.
        Assert.NotEqual(0, texture.EnumValue);
        Assert.Equal(texture.EnumValue, (int)frictionMap.FrictionMapTextureType);
        Assert.Equal(texture.Title, map.TextureType.ToString());
    }

    [Fact]
    public void TheInformationDropDownShowsThePicture()
    {
        var slope = road.LateralSlopeHandler.LateralSlopePoints[0];

        // No user action is needed; the editor only has to show its viewer.
        var entry = FakeGridEntry.Edit(slope, "ShowInformation", null);

        Assert.NotNull(slope.ShowInformation.Image);
        // The viewer must show the very Image instance the property holds, not a copy.
        Assert.Same(slope.ShowInformation.Image, ((ImageViewer)entry.Shown).Controls.OfType<PictureBox>().Single().Image);
        Assert.Equal("Show information", GridText(slope, "ShowInformation"));
    }

    [Fact]
    public void TheTrafficObjectPickedInTheDialogIsSetOnTheRoadObject()
    {
        var roadObject = AddRoadObject(10);
        var tree = FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>().Instance.Items.First(i => i.Name == "Tree");

        // The timer starts before Edit because the editor's dialog runs its own message loop and
        // blocks Edit until the form closes. Disposing the timer afterwards stops it.
        using (FakeGridEntry.WhenModalOpens(dialog =>
        {
            var list = FakeGridEntry.Find<ListBox>(dialog);
            list.SelectedItem = list.Items.Cast<object>().Single(o => o.ToString() == "Tree");
            FakeGridEntry.Find<Button>(dialog, b => b.Text == "OK").PerformClick();
        }))
            FakeGridEntry.Edit(roadObject, "TrafficObject", null, UITypeEditorEditStyle.Modal);

        // The dialog writes the picked object's GUID, and the converter shows its name.
        Assert.Equal(tree.Guid, roadObject.TrafficObjectGuid);
        Assert.Equal("Tree", GridText(roadObject, "TrafficObject"));
    }

    [Fact]
    public void TheParentIsChosenFromTheAvailableParents()
    {
        var first = AddRoadObject(5);
        var second = AddRoadObject(10);
        var property = TypeDescriptor.GetProperties(second)["Parent"];
        var entry = new FakeGridEntry(second, property);

        var values = property.Converter.GetStandardValues(entry).Cast<string>().ToList();
        Assert.True(property.Converter.GetStandardValuesExclusive(entry));
        // The candidates are the other road objects as "ID: Name" plus "<None>"; the edited object
        // itself is not offered.
        Assert.Equal(new[] { first.ID + ": " + first.Name, "<None>" }, values);

        // Setting an offered string converts it back: the first entry sets the parent's ID and
        // "<None>" clears it to null.
        property.SetValue(second, values[0]);
        Assert.Equal(first.ID, second.ParentID);
        property.SetValue(second, values[1]);
        Assert.Null(second.ParentID);
    }

    [Theory]
    [InlineData("HeightInterpolation", "RadioButtonSmooth", "Smooth")]
    [InlineData("LineInterpretation", "RadioButtonISO", "ISO")]
    [InlineData("LineCurvatureLink", "RadioButtonExact", "Exact")]
    public void TheClickedPictureChoiceIsSetOnTheNetwork(string name, string radioButton, string expected)
    {
        var entry = FakeGridEntry.Edit(Network, name,
            dropDown => FakeGridEntry.Find<RadioButton>(dropDown, r => r.Name == radioButton).PerformClick());

        // Each row names a network property, the radio button to click and the text expected from
        // both the view model and the data object.
        Assert.True(entry.Closed > 0);
        Assert.Equal(expected, TypeDescriptor.GetProperties(Network)[name].GetValue(Network).ToString());
        // The choice must reach the underlying RoadNetwork as well, read here by reflection under
        // the same property name.
        Assert.Equal(expected, typeof(Data.RoadNetwork).GetProperty(name).GetValue(Data).ToString());
    }

    [Fact]
    public void TheClickedLevelIsSetOnTheFreeLineShape()
    {
        road.AddRoadShape(ShapeTypes.Line);
        var shape = road.Shapes.Single();

        FakeGridEntry.Edit(shape, "ShapeZOrder",
            dropDown => FakeGridEntry.Find<RadioButton>(dropDown, r => r.Name == "RadioButtonLevel3").PerformClick());

        Assert.Equal(VMShapeZOrderTypes.Level3, shape.ShapeZOrder);
    }

    [Theory]
    [InlineData("RoadType", "Motorway", "%RoadType=\"motorway\"")]
    [InlineData("UnitSpeed", "km/h", "%UnitSpeed=\"kmh\"")]
    [InlineData("LaneType", "Sidewalk", "%LaneType=\"0;sidewalk;0\"")]
    public void ValueListsOfferTheDisplayValuesAndTheChoiceReachesTheUserData(string list, string choice, string userData)
    {
        object owner = road;
        string name = list;
        // The LaneType row switches the owner to the road's single new lane type and its "Type"
        // property.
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
        // The offered values are the display values of every enum member, in Enum.GetValues order.
        Assert.Equal(Enum.GetValues(enumType).Cast<Enum>().Select(EnumUtil.GetEnumDisplayValue), property.Converter.GetStandardValues(entry).Cast<string>());
        property.SetValue(owner, choice);

        // The choice ends up in the road's description as an entry of the form %Name="value".
        Assert.Contains(userData, road.Description);
    }

    [Fact]
    public void TheConvertButtonTurnsAContinuousShapeIntoARepeatingOne()
    {
        road.AddRoadShape(ShapeTypes.Continuous);
        var shape = road.Shapes.Single();
        // The conversion is gated by this feature setting, written through the EnvironmentAccessor
        // the Host registered.
        Settings.WriteInt32("RoadGenerator\\Features", "ShapeConversion", 1);

        TypeDescriptor.GetProperties(shape)["ConvertContinuousShapeToRepeatingShape"].SetValue(shape, true);

        Assert.Equal(ShapeTypes.Repeating, shape.Type);
    }
}

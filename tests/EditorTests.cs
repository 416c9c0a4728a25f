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
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;
using torneTec.Visualization.PropertyGrid;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using XGrid = torneTec.Visualization.PropertyGrid.XGrid;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>What the grid hands an editor: the edited property as context and the grid's editor service.</summary>
internal sealed class FakeGridEntry : ITypeDescriptorContext, IWindowsFormsEditorService
{
    public FakeGridEntry(object owner, PropertyDescriptor property) { Instance = owner; PropertyDescriptor = property; }

    /// <summary>What the user does in a drop-down control (tick, click, ...).</summary>
    public Action<Control> User { get; set; }

    /// <summary>What the user does in a modal dialog; the result closes it.</summary>
    public Func<Form, DialogResult> DialogUser { get; set; }

    public Control Shown { get; private set; }
    public int Closed { get; private set; }

    public object Instance { get; }
    public PropertyDescriptor PropertyDescriptor { get; }
    public IContainer Container => null;
    public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
    public bool OnComponentChanging() => true;
    public void OnComponentChanged() { }

    public void DropDownControl(Control control)
    {
        Shown = control;
        using var dropDown = new Form();
        dropDown.Controls.Add(control);
        dropDown.CreateControl();
        User?.Invoke(control);
        dropDown.Controls.Remove(control);
    }

    public void CloseDropDown() => Closed++;
    public DialogResult ShowDialog(Form dialog) { Shown = dialog; return DialogUser?.Invoke(dialog) ?? DialogResult.Cancel; }

    /// <summary>Edits owner.name as the grid does: the property's editor with the grid's service, then the value set back.</summary>
    public static FakeGridEntry Edit(object owner, string name, Action<Control> user,
        UITypeEditorEditStyle style = UITypeEditorEditStyle.DropDown, Func<Form, DialogResult> dialogUser = null)
    {
        var property = TypeDescriptor.GetProperties(owner)[name];
        var editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
        var entry = new FakeGridEntry(owner, property) { User = user, DialogUser = dialogUser };
        Assert.Equal(style, editor.GetEditStyle(entry));
        var value = editor.EditValue(entry, entry, property.GetValue(owner));
        if (!property.IsReadOnly) property.SetValue(owner, value);
        return entry;
    }

    public static T Find<T>(Control control, Func<T, bool> match = null) where T : Control =>
        control is T found && (match == null || match(found)) ? found
        : control.Controls.Cast<Control>().Select(c => Find(c, match)).FirstOrDefault(c => c != null);

    /// <summary>Lets the user act on the next modal form that opens (the form's own message loop runs the timer).</summary>
    public static void WhenModalOpens(Action<Form> user)
    {
        var timer = new Timer { Interval = 20 };
        int ticks = 0;
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (form == null && ++ticks < 250) return;
            timer.Dispose();
            if (form != null) user(form);
        };
        timer.Start();
    }
}

/// <summary>The property-grid editor jobs E01-E08, E10, E11 through the editors and objects the grid gets.</summary>
public class EditorTests : IDisposable
{
    private readonly XGrid grid = new();
    private readonly EnvironmentAccessor environment = new();
    private readonly Data.RoadNetwork data = new();
    private readonly RoadNetworkViewManager network;
    private readonly VMRoad road;

    public EditorTests()
    {
        var services = ServiceProviderAdapter.GetInstance().ServiceProvider;
        services.AddService(typeof(IXGrid).GUID, grid);
        services.AddService(typeof(IEnvironmentAccessor).GUID, environment);
        network = new RoadNetworkViewManager(data);
        road = network.InsertRoad(default);
    }

    public void Dispose()
    {
        network.Dispose();
        grid.Dispose();
    }

    private static void TickAll(Control dropDown)
    {
        foreach (ListViewItem item in FakeGridEntry.Find<ListView>(dropDown).Items) item.Checked = true;
    }

    private VMRoadObject AddRoadObject(double s)
    {
        road.AddRoadObject(Guid.Empty, s);
        return road.TrafficObjects.Single(o => o.S == s);
    }

    [Fact]
    public void LaneMapping_TickedLanesAreMappedAndSwitchingLaneMappingOffClosesTheDropDown()
    {
        var roadObject = AddRoadObject(10);
        roadObject.UseLaneMapping = true;

        var entry = FakeGridEntry.Edit(roadObject, "LaneMapping", dropDown =>
        {
            TickAll(dropDown);
            roadObject.UseLaneMapping = false;
        });

        Assert.IsType<LaneMappingUC>(entry.Shown);
        Assert.Equal(new[] { -1, 0, 1 }, roadObject.LaneMapping.LaneMapping.OrderBy(i => i));
        Assert.Equal(1, entry.Closed);
    }

    [Fact]
    public void LaneMapping_RefusesAnEleventhLane()
    {
        var section = road.LaneSectionHandler.LaneSections[0];
        for (int i = 0; i < 5; i++) { section.AppendLaneToLeft(); section.AppendLaneToRight(); }
        var roadObject = AddRoadObject(10);

        var entry = FakeGridEntry.Edit(roadObject, "LaneMapping", TickAll);

        Assert.Equal(13, roadObject.LaneMapping.LaneIndices.Count);
        Assert.Equal(10, roadObject.LaneMapping.LaneMapping.Length);
        Assert.Equal(10, FakeGridEntry.Find<ListView>(entry.Shown).CheckedItems.Count);
    }

    [Fact]
    public void V2XLaneSharing_TickedFlagsAreSetAndTheLastOneStays()
    {
        var v2x = road.LaneSectionHandler.LaneSections[0].Lanes[0].V2XLaneProperties;

        FakeGridEntry.Edit(v2x, "LaneSharing", dropDown =>
        {
            var items = FakeGridEntry.Find<ListView>(dropDown).Items.Cast<ListViewItem>().ToList();
            items.Single(i => (V2XLaneSharingType)i.Tag == V2XLaneSharingType.Bus).Checked = true;
            items.Single(i => (V2XLaneSharingType)i.Tag == V2XLaneSharingType.Car).Checked = false;
            items.Single(i => (V2XLaneSharingType)i.Tag == V2XLaneSharingType.Bus).Checked = false;
            Assert.True(items.Single(i => (V2XLaneSharingType)i.Tag == V2XLaneSharingType.Bus).Checked);
        });

        Assert.Equal(V2XLaneSharingType.Bus, v2x.LaneSharing.LaneSharing);
    }

    [Fact]
    public void ImageSelector_ClickedTextureIsWrittenToTheFrictionMap()
    {
        var frictionMap = new Data.FrictionMap<Data.RoadMapPoint>();
        road.SurfaceHandler.Insert(new VMRoadFrictionMap(frictionMap));
        var map = road.SurfaceHandler.Surfaces.OfType<VMRoadFrictionMap>().Single();
        SingleImage texture = null;

        var entry = FakeGridEntry.Edit(map, "TextureType", dropDown =>
        {
            var button = dropDown.Controls.OfType<CheckBox>().Last();
            texture = (SingleImage)button.Tag;
            typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(button, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0) });
        });

        Assert.Equal(1, entry.Closed);
        Assert.NotEqual(0, texture.EnumValue);
        Assert.Equal(texture.EnumValue, (int)frictionMap.FrictionMapTextureType);
        Assert.Equal(texture.Title, map.TextureType.ToString());
    }

    [Fact]
    public void InformationImage_ShowsThePicture()
    {
        var slope = road.LateralSlopeHandler.LateralSlopePoints[0];

        var entry = FakeGridEntry.Edit(slope, "ShowInformation", null);

        Assert.NotNull(slope.ShowInformation.Image);
        Assert.Same(slope.ShowInformation.Image, ((ImageViewer)entry.Shown).PictureBox.Image);
    }

    [Fact]
    public void TrafficObject_PickedInTheDialogIsSetOnTheRoadObject()
    {
        var roadObject = AddRoadObject(10);
        var tree = FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>().Instance.Items.First(i => i.Name == "Tree");
        FakeGridEntry.WhenModalOpens(dialog =>
        {
            var list = FakeGridEntry.Find<ListBox>(dialog);
            list.SelectedItem = list.Items.Cast<object>().Single(o => o.ToString() == "Tree");
            FakeGridEntry.Find<Button>(dialog, b => b.Text == "OK").PerformClick();
        });

        FakeGridEntry.Edit(roadObject, "TrafficObject", null, UITypeEditorEditStyle.Modal);

        Assert.Equal(tree.Guid, roadObject.TrafficObjectGuid);
        Assert.Equal("Tree", TypeDescriptor.GetProperties(roadObject)["TrafficObject"].Converter.ConvertToString(roadObject.TrafficObject));
    }

    [Fact]
    public void Parent_ChosenFromTheAvailableParents()
    {
        var first = AddRoadObject(5);
        var second = AddRoadObject(10);
        var property = TypeDescriptor.GetProperties(second)["Parent"];
        var entry = new FakeGridEntry(second, property);

        var values = property.Converter.GetStandardValues(entry).Cast<string>().ToList();
        Assert.True(property.Converter.GetStandardValuesExclusive(entry));
        Assert.Equal(new[] { first.ID + ": " + first.Name, "<None>" }, values);

        property.SetValue(second, values[0]);
        Assert.Equal(first.ID, second.ParentID);
        property.SetValue(second, values[1]);
        Assert.Null(second.ParentID);
    }

    [Theory]
    [InlineData("HeightInterpolation", "RadioButtonSmooth", "Smooth")]
    [InlineData("LineInterpretation", "RadioButtonISO", "ISO")]
    [InlineData("LineCurvatureLink", "RadioButtonExact", "Exact")]
    public void PictureDropDown_ClickedChoiceIsSetOnTheNetwork(string name, string radioButton, string expected)
    {
        var entry = FakeGridEntry.Edit(network.RoadNetwork, name,
            dropDown => FakeGridEntry.Find<RadioButton>(dropDown, r => r.Name == radioButton).PerformClick());

        Assert.True(entry.Closed > 0);
        Assert.Equal(expected, TypeDescriptor.GetProperties(network.RoadNetwork)[name].GetValue(network.RoadNetwork).ToString());
        Assert.Equal(expected, typeof(Data.RoadNetwork).GetProperty(name).GetValue(data).ToString());
    }

    [Fact]
    public void ShapeZOrder_ClickedLevelIsSetOnTheFreeLineShape()
    {
        road.AddRoadShape(ShapeTypes.Line);
        var shape = road.Shapes.Single();

        FakeGridEntry.Edit(shape, "ShapeZOrder",
            dropDown => FakeGridEntry.Find<RadioButton>(dropDown, r => r.Name == "RadioButtonLevel3").PerformClick());

        Assert.Equal(VMShapeZOrderTypes.Level3, shape.ShapeZOrder);
    }

    [Fact]
    public void TireParameter_ChosenFromTheRestrictedList()
    {
        road.SurfaceHandler.Insert(new VMRoadTireMap(new Data.TireMap<Data.RoadMapPoint>()));
        var map = road.SurfaceHandler.Surfaces.OfType<VMRoadTireMap>().Single();

        FakeGridEntry.Edit(map, "TireParameter", dropDown => ((ListBox)dropDown).SelectedItem = SurfaceConditionTypes.Snow);

        Assert.Equal(SurfaceConditionTypes.Snow, map.TireParameter);
    }

    [Fact]
    public void ShapeDescription_EditedInTheMultiLineDialog()
    {
        road.AddRoadShape(ShapeTypes.Line);
        var shape = road.Shapes.Single();

        FakeGridEntry.Edit(shape, "Description", null, UITypeEditorEditStyle.Modal,
            dialog => { FakeGridEntry.Find<TextBox>(dialog).Text = "first\r\nsecond"; return DialogResult.OK; });

        Assert.Equal("first\r\nsecond", shape.Description);
    }

    [Fact]
    public void GridButtons_RunTheirActions()
    {
        road.SurfaceHandler.Insert(new VMRoadFrictionMap(new Data.FrictionMap<Data.RoadMapPoint>()));
        var map = road.SurfaceHandler.Surfaces.OfType<VMRoadFrictionMap>().Single();
        VMRoadTableMap requested = null;
        road.SurfaceHandler.EditTableMapRequest += m => requested = m;
        road.AddRoadShape(ShapeTypes.Continuous);
        var shape = road.Shapes.Single();
        environment.WriteSettings.WriteInt32("RoadGenerator\\Features", "ShapeConversion", 1);

        TypeDescriptor.GetProperties(map)["Table"].SetValue(map, true);
        TypeDescriptor.GetProperties(shape)["ConvertContinuousShapeToRepeatingShape"].SetValue(shape, true);

        Assert.Same(map, requested);
        Assert.Equal(ShapeTypes.Repeating, shape.Type);
    }

    /// <summary>In the example's grid (XGrid in a window, selection through the view manager), the road object's
    /// lane mapping opens its drop-down: the grid entry edits its value with the grid's own editor service.</summary>
    [Fact]
    public void LaneMapping_OpensItsDropDownInTheExamplesGrid()
    {
        road.AddRoadObject(Guid.Empty, 10);
        var roadObject = network.RoadNetwork.TrafficObjects.OfType<VMRoadObject>().Single();
        roadObject.UseLaneMapping = true;
        using var form = new Form();
        grid.Dock = DockStyle.Fill;
        form.Controls.Add(grid);
        form.Show();
        network.SelectedTrafficObjects.Add(roadObject);

        var root = grid.SelectedGridItem;
        while (root.Parent != null) root = root.Parent;
        GridItem Walk(GridItem item) => item.PropertyDescriptor?.Name == "LaneMapping" ? item
            : item.GridItems.Cast<GridItem>().Select(Walk).FirstOrDefault(i => i != null);
        var laneMapping = Walk(root);
        var service = FakeGridEntry.Find<Control>(grid, c => c is IWindowsFormsEditorService);
        LaneMappingUC shown = null;
        int tries = 0;
        void User()
        {
            shown = form.OwnedForms.Select(f => FakeGridEntry.Find<LaneMappingUC>(f)).FirstOrDefault(c => c != null);
            if (shown == null && ++tries < 100) { grid.BeginInvoke((Action)User); return; }
            if (shown != null) TickAll(shown);
            ((IWindowsFormsEditorService)service).CloseDropDown();
        }

        Assert.Same(roadObject, ((ITypeDescriptorContext)laneMapping).Instance);
        Assert.Equal(UITypeEditorEditStyle.DropDown, ((UITypeEditor)laneMapping.PropertyDescriptor.GetEditor(typeof(UITypeEditor))).GetEditStyle(null));
        for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); } // the window's activation would close the drop-down
        grid.BeginInvoke((Action)User); // runs in the drop-down's message loop (timers do not)
        laneMapping.GetType().GetMethod("EditValue").Invoke(laneMapping, new object[] { service }); // what the drop-down button does

        Assert.NotNull(shown);
        Assert.Equal(3, roadObject.LaneMapping.LaneMapping.Length);
    }
}

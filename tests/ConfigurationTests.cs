/*
 * Checks that a ConfigurationViewManager built on an OpenDriveConfig mirrors signal and object
 * mappings both ways, records inserts, deletes and header edits as named undo steps, and puts the
 * selected mapping or the file header into the grid. The constructor registers this class's
 * TestGrid as the IXGrid service before any manager exists. It then fills the config with one
 * signal mapping and two object mappings.
 */
using System.ComponentModel;
using System.Linq;
using torneTec.QuaraRia.BaseLibraries.CommonUtils;
using torneTec.QuaraRia.RoadGenerator.GUI;
using torneTec.QuaraRia.RoadGenerator.GUI.Configuration;
using torneTec.QuaraRia.RoadGenerator.ImportConfigurationData;
using torneTec.Visualization.PropertyGrid;
using Xunit;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>Editing the OpenDRIVE import configuration through the ConfigurationViewManager.</summary>
public class ConfigurationTests
{
    private readonly TestGrid grid = new();
    private readonly OpenDriveConfig config = new();

    public ConfigurationTests()
    {
        ServiceProviderAdapter.GetInstance().ServiceProvider.AddService(typeof(IXGrid).GUID, grid);
        config.Header.Author = "Author";
        config.Mapping.SignalMappings.Add(new SignalMapping { From = new SignalFrom(), To = new ToType() });
        // Its To.Target is set, so of these two only the next mapping appears in
        // manager.ObjectMappings.
        config.Mapping.ObjectMappings.Add(new ObjectMapping { From = new ObjectFrom(), To = new ToType { Target = new object() } });
        config.Mapping.ObjectMappings.Add(new ObjectMapping { From = new ObjectFrom(), To = new ToType() });
    }

    /// <summary>
    /// The undo manager is a single shared instance, so only its newest step name is compared,
    /// never the count of steps.
    /// </summary>
    private string LastStep => UndoRedoStackManager.Instance.RecordedSteps.Last();

    /// <summary>
    /// Reads the named property of the grid's first shown object through TypeDescriptor, the path a
    /// property grid takes.
    /// </summary>
    private object GridValue(string name) => TypeDescriptor.GetProperties(grid.SelectedObjects[0])[name].GetValue(grid.SelectedObjects[0]);

    [Fact]
    public void Mappings_AreMirroredBothWaysRecordedAndSelectedIntoTheGrid()
    {
        var manager = new ConfigurationViewManager(config);
        Assert.Equal("Author", GridValue("Author"));
        Assert.Single(manager.SignalMappings);
        Assert.Single(manager.ObjectMappings); // the mapping onto another target is not shown

        string changed = null;
        manager.SignalMappings[0].PropertyChanged += (s, e) => changed = e.PropertyName;
        // A change made on the config side must reach the view model as PropertyChanged with the
        // inner property's name.
        config.Mapping.SignalMappings[0].From.Country = "DE";
        Assert.Equal("Country", changed);

        manager.SignalMappings.Add(new VMSignalMapping());
        Assert.Equal(2, config.Mapping.SignalMappings.Count);
        Assert.NotNull(config.Mapping.SignalMappings[1].From);
        Assert.Equal("Insert Signalmapping", LastStep);

        config.Mapping.ObjectMappings.Add(new ObjectMapping { From = new ObjectFrom { Name = "Added" }, To = new ToType() });
        Assert.Equal("Added", manager.ObjectMappings.Last().Name);

        manager.SelectedSignalMappings.Add(manager.SignalMappings[0]);
        Assert.Equal(new object[] { manager.SignalMappings[0] }, grid.SelectedObjects);
        manager.DeleteSelectedSignalmappings();
        Assert.Single(config.Mapping.SignalMappings);
        Assert.Equal("Remove Signalmapping", LastStep);

        manager.SelectedObjectMappings.Add(manager.ObjectMappings[0]);
        // Selecting an object mapping empties the signal selection, so only one list at a time
        // decides what the grid shows.
        Assert.Empty(manager.SelectedSignalMappings);
        manager.DeleteSelectedObjectMappings();
        // The config held three object mappings: two from the constructor and one added above.
        // Deleting the selected one leaves two, and the hidden mapping with a target is one of
        // them.
        Assert.Equal(2, config.Mapping.ObjectMappings.Count);
        Assert.Equal("Remove Objectmapping", LastStep);

        manager.SelectedObjectMappings.Clear();
        Assert.Equal("Author", GridValue("Author"));
        manager.Dispose();
        // The test passes only if this change after Dispose runs without an exception.
        config.Mapping.ObjectMappings.Add(new ObjectMapping { From = new ObjectFrom(), To = new ToType() });
    }

    [Fact]
    public void FileHeader_EditedInTheGridIsRecorded()
    {
        var manager = new ConfigurationViewManager(config);

        TypeDescriptor.GetProperties(grid.SelectedObjects[0])["Company"].SetValue(grid.SelectedObjects[0], "Company");

        Assert.Equal("Company", config.Header.Company);
        Assert.Equal("Edit Company", LastStep);
        manager.Dispose();
    }
}

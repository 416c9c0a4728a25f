using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using torneTec.Common.Configuration;
using torneTec.QuaraRia.RoadGenerator.GUI;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;
using Xunit;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace RoadGeneratorViewSupport.Tests;

/// <summary>The property grid as the host hands it over: keeps what it is given to show.</summary>
internal sealed class TestGrid : IXGrid2
{
    /// <summary>
    /// Replaced wholesale by whoever selects; the tests read it through Shown.
    /// </summary>
    public object[] SelectedObjects { get; set; }
    public int BroughtToFront { get; private set; }
    public void BringToFront() => BroughtToFront++;
    /// <summary>
    /// Fails unless exactly one object is selected.
    /// </summary>
    public object Shown => Assert.Single(SelectedObjects);
}

/// <summary>What the example host does: registers the grid and the environment accessor, opens a new network.</summary>
public abstract class Host : IDisposable
{
    internal readonly TestGrid Grid = new();
    protected readonly EnvironmentAccessor Settings = new();
    protected readonly Data.RoadNetwork Data = new();
    protected readonly RoadNetworkViewManager Manager;

    protected Host()
    {
        // Both services are registered before the manager is built, since building it already puts
        // the network in the grid. They are keyed by the GUID of their interface.
        var services = ServiceProviderAdapter.GetInstance().ServiceProvider;
        services.AddService(typeof(IXGrid).GUID, Grid);
        services.AddService(typeof(IEnvironmentAccessor).GUID, Settings);
        Manager = new RoadNetworkViewManager(Data);
    }

    protected VMRoadNetwork Network => Manager.RoadNetwork;

    /// <summary>Inserts a road at (x, y) through the manager (a new road runs 100 m along +x).</summary>
    protected VMRoad Road(double x, double y = 0) => Manager.InsertRoad(new System.Windows.Point(x, y));

    protected static VMRoadConnectionPoint Start(VMRoad road) => (VMRoadConnectionPoint)road.ConnectionPoints[0];
    protected static VMRoadConnectionPoint End(VMRoad road) => (VMRoadConnectionPoint)road.ConnectionPoints[1];

    /// <summary>
    /// Registers a new holder so that messages from earlier work do not count. Returns its handler
    /// for the test to inspect.
    /// </summary>
    protected static MessageHandling<RoadMessages> FreshRoadMessages()
    {
        var holder = new MessageHandlingHolder<RoadMessages>();
        FactoryManager.Instance.Register<IMessageHandlingHolder<RoadMessages>>(holder);
        return (MessageHandling<RoadMessages>)holder.Instance;
    }

    /// <summary>Puts an alias on the property of each owner and uses its "show reference"; returns what reached the host.</summary>
    protected List<RoadNetworkShowPropertyReferenceEventArgs> ShowAliases(string property, params Data.PropertyReferenceContainer[] owners)
    {
        var shown = new List<RoadNetworkShowPropertyReferenceEventArgs>();
        // Subscribed before any Show, so every reference shown is collected in owner order.
        Manager.ShowPropertyReference += (s, e) => shown.Add(e);
        foreach (var owner in owners)
        {
            // Each owner must start without references, because exactly one is expected right
            // after adding.
            owner.CreateNewAliasVariable(property, property, "");
            ((Data.RoadDataPropertyReference)owner.ReadOnlyPropertyReferenceList.Single()).Show();
        }
        return shown;
    }

    /// <summary>
    /// Reads the GUI's resource strings so that asserts follow the texts as the GUI shows them.
    /// </summary>
    internal static string Text(string key) =>
        new System.Resources.ResourceManager("torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources", typeof(VMRoadNetwork).Assembly).GetString(key);

    /// <summary>The grid's converter text of owner.name.</summary>
    protected static string GridText(object owner, string name)
    {
        // Goes through the property's converter, as the grid does, not through ToString of the
        // value.
        var property = TypeDescriptor.GetProperties(owner)[name];
        return property.Converter.ConvertToString(property.GetValue(owner));
    }

    public virtual void Dispose() => Manager.Dispose();
}

/// <summary>A road opened in its road view, as the example's "Open" does it.</summary>
public abstract class RoadHost : Host
{
    protected readonly VMRoad road;
    protected RoadViewManager view;

    protected RoadHost()
    {
        road = Road(0);
        view = new RoadViewManager(road, Network);
    }

    public override void Dispose()
    {
        // The road view is closed before the network manager it was opened on.
        view.Dispose();
        base.Dispose();
    }
}

/// <summary>What the grid hands an editor: the edited property as context and the grid's editor service.</summary>
internal sealed class FakeGridEntry : ITypeDescriptorContext, IWindowsFormsEditorService
{
    public FakeGridEntry(object owner, PropertyDescriptor property) { Instance = owner; PropertyDescriptor = property; }

    /// <summary>What the user does in a drop-down control (tick, click, ...).</summary>
    public Action<Control> User { get; set; }
    public Control Shown { get; private set; }
    public int Closed { get; private set; }

    public object Instance { get; }
    public PropertyDescriptor PropertyDescriptor { get; }
    public IContainer Container => null;
    /// <summary>
    /// Only the editor service is offered, and the entry itself provides it.
    /// </summary>
    public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;
    public bool OnComponentChanging() => true;
    public void OnComponentChanged() { }

    public void DropDownControl(Control control)
    {
        Shown = control;
        // The control is hosted in a form and its handles are created so that check states and
        // clicks behave as on screen. The user action then runs at once instead of a blocking
        // drop-down.
        using var dropDown = new Form();
        dropDown.Controls.Add(control);
        dropDown.CreateControl();
        User?.Invoke(control);
        // Taken out before the form is disposed, so it is not disposed along with the form and
        // stays readable as Shown.
        dropDown.Controls.Remove(control);
    }

    public void CloseDropDown() => Closed++;
    /// <summary>
    /// Records the dialog without showing it; the editor gets Cancel back.
    /// </summary>
    public DialogResult ShowDialog(Form dialog) { Shown = dialog; return DialogResult.Cancel; }

    /// <summary>Edits owner.name as the grid does: the property's editor with the grid's service, then the value set back.</summary>
    public static FakeGridEntry Edit(object owner, string name, Action<Control> user, UITypeEditorEditStyle style = UITypeEditorEditStyle.DropDown)
    {
        var property = TypeDescriptor.GetProperties(owner)[name];
        var editor = (UITypeEditor)property.GetEditor(typeof(UITypeEditor));
        var entry = new FakeGridEntry(owner, property) { User = user };
        // The editor must offer the style the test expects.
        Assert.Equal(style, editor.GetEditStyle(entry));
        var value = editor.EditValue(entry, entry, property.GetValue(owner));
        // The grid writes the edited value back unless the property is read-only.
        if (!property.IsReadOnly) property.SetValue(owner, value);
        return entry;
    }

    /// <summary>
    /// Depth-first search that checks the control itself first and returns the first match, or
    /// null.
    /// </summary>
    public static T Find<T>(Control control, Func<T, bool> match = null) where T : Control =>
        control is T found && (match == null || match(found)) ? found
        : control.Controls.Cast<Control>().Select(c => Find(c, match)).FirstOrDefault(c => c != null);

    /// <summary>Lets the user act on the next modal form (its own message loop runs the timer); the form is
    /// cancelled if the user's action leaves it open, so a test never hangs on it.</summary>
    public static IDisposable WhenModalOpens(Action<Form> user)
    {
        // A WinForms timer ticks on the UI thread, so it also ticks inside a modal form's message
        // loop.
        var timer = new Timer { Interval = 20 };
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
            if (form == null) return;
            // Stopped before acting, so the user action runs only once.
            timer.Stop();
            try { user(form); }
            catch (Exception) { } // what the user could not do shows in the test's asserts
            finally { if (form.DialogResult == DialogResult.None) form.DialogResult = DialogResult.Cancel; }
        };
        timer.Start();
        return timer;
    }
}

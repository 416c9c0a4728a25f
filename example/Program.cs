// The host's part, and no more: registers what the library reads, opens a new road network in a
// RoadNetworkViewManager, shows the XGrid and offers the view manager's commands.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using torneTec.Common.Configuration;
using torneTec.QuaraRia.RoadGenerator.GUI;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.Messages;
using torneTec.Visualization.PropertyGrid;
using Data = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

internal static class Program
{
    /// <summary>
    /// WinForms needs the main thread in a single-threaded apartment for its controls and for
    /// COM-based features such as the clipboard and drag and drop.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        var grid = new XGrid { Dock = DockStyle.Fill };
        var services = ServiceProviderAdapter.GetInstance().ServiceProvider;
        // Services are keyed by each interface's GUID rather than by its Type.
        services.AddService(typeof(IXGrid).GUID, grid);
        services.AddService(typeof(IEnvironmentAccessor).GUID, new EnvironmentAccessor());

        var status = new StatusStrip();
        var message = new ToolStripStatusLabel();
        status.Items.Add(message);
        // Each library message replaces the status label's text, and the handler passes the result
        // through unchanged.
        RoadGeneratorMessageManagerAdapter.Instance.Handler = (m, result) => { message.Text = m.Text; return result; };

        var manager = new RoadNetworkViewManager(new Data.RoadNetwork());
        // At most one road or junction view is kept open: each open request disposes the previous
        // view before replacing it.
        IDisposable openView = null;
        manager.OpenRoadView += (road, shapes) => { openView?.Dispose(); openView = new RoadViewManager(road, manager.RoadNetwork); };
        manager.OpenJunctionView += (junction, shapes) => { openView?.Dispose(); openView = new JunctionViewManager(junction, manager.RoadNetwork); };

        var elements = new ListBox { Dock = DockStyle.Left, Width = 200, SelectionMode = SelectionMode.MultiExtended, DisplayMember = "Name" };
        // Fill clears the list and rebuilds it from the network's current items on every
        // collection change.
        void Fill() { elements.Items.Clear(); elements.Items.AddRange(manager.RoadNetwork.RoadNetworkItems.ToArray()); }
        manager.RoadNetwork.RoadNetworkItems.CollectionChanged += (s, e) => Fill();
        elements.SelectedIndexChanged += (s, e) =>
        {
            // Clearing first and then re-adding keeps the manager's selection equal to exactly the
            // items selected in the list.
            manager.SelectedRoadsOrJunctions.Clear();
            foreach (VMRoadNetworkElement item in elements.SelectedItems)
                manager.SelectedRoadsOrJunctions.Add(item);
        };

        void Run(Action action)
        {
            // A failing command shows its innermost exception message in the status bar instead of
            // escaping the click handler.
            try { action(); }
            catch (Exception e) { message.Text = e.GetBaseException().Message; }
        }
        var tools = new ToolStrip();
        // Each new road is offset by 20 per existing road; with two roads it goes to (40, 0).
        tools.Items.Add("Insert road", null, (s, e) => Run(() => manager.InsertRoad(new System.Windows.Point(20 * manager.RoadNetwork.RoadHandler.Count, 0))));
        tools.Items.Add("Insert junction", null, (s, e) => Run(() => manager.InsertJunction("3")));
        // After a delete the selection is cleared, since it may still hold the removed items.
        tools.Items.Add("Delete", null, (s, e) => Run(() => { if (manager.CanExecuteCutOrDelete()) { manager.ExecuteDelete(); manager.SelectedRoadsOrJunctions.Clear(); } }));
        tools.Items.Add("Open", null, (s, e) => Run(() =>
        {
            // Only the first selected element is opened; an empty selection or any other element
            // type does nothing.
            switch (manager.SelectedRoadsOrJunctions.FirstOrDefault())
            {
                case VMRoad road: manager.OpenRoad(road); break;
                case VMJunction junction: manager.OpenJunction(junction); break;
            }
        }));
        // Setting the field to null keeps a later Close or Open from disposing the same view
        // twice.
        tools.Items.Add("Close", null, (s, e) => Run(() => { openView?.Dispose(); openView = null; manager.RefreshProperties(); }));

        var form = new Form { Text = "RoadGeneratorViewSupport example", Width = 900, Height = 650 };
        // The Fill-docked grid is added first, so WinForms lays it out last and it takes only the
        // space the list, toolbar and status strip leave.
        form.Controls.Add(grid);
        form.Controls.Add(elements);
        form.Controls.Add(tools);
        form.Controls.Add(status);
        // The open view is disposed before the manager it was created from.
        form.FormClosed += (s, e) => { openView?.Dispose(); manager.Dispose(); };
        Application.Run(form);
    }
}

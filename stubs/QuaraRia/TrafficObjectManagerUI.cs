// Stand-in for torneTec.QuaraRia.TrafficObjectManagerUI (the traffic-object manager UI, not available):
// the traffic-object view model, the modal picker and the Bitmap-to-WPF conversion.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;

namespace torneTec.QuaraRia.TrafficObjectManagerUI;

/// <summary>View model of a traffic object.</summary>
public class VMTrafficObject : INotifyPropertyChanged, IDisposable
{
    private TrafficObject trafficObject;

    public VMTrafficObject(TrafficObject trafficObject) => this.trafficObject = trafficObject;

    public event PropertyChangedEventHandler PropertyChanged;

    public Guid InternalID => trafficObject?.Guid ?? Guid.Empty;
    public string Name => trafficObject?.Name ?? string.Empty;
    public string Path => trafficObject?.Path ?? string.Empty;
    public double Orientation => trafficObject?.Orientation ?? 0;
    public bool Dynamic => trafficObject?.Dynamic ?? false;
    public Image ImageForXGrid => trafficObject?.Image;

    /// <summary>True when the traffic-object service still holds the object.</summary>
    public bool IsValid => trafficObject != null && Service.GetItem(trafficObject.Guid) != null;

    /// <summary>The name shown in the grid; marked when the object is no longer available.</summary>
    public string DisplayName => IsValid ? Name : $"{Name} (not available)";

    private static ITrafficObjectService Service => FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>().Instance;

    public void Dispose() => trafficObject = null;

    public override string ToString() => DisplayName;
}

/// <summary>Dialogs of the traffic-object manager.</summary>
public static class DialogProvider
{
    /// <summary>
    /// Lets the user pick one of the traffic objects the traffic-object service holds. Returns a view model of the
    /// chosen object, or <paramref name="current"/> unchanged when the dialog is cancelled.
    /// </summary>
    public static object ShowSelectionDialog(VMTrafficObject current)
    {
        var service = FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>().Instance;
        var objects = service.Items.OfType<TrafficObject>().ToArray();
        using var form = new Form
        {
            Text = "Select traffic object",
            ClientSize = new Size(320, 360),
            StartPosition = FormStartPosition.CenterParent,
            FormBorderStyle = FormBorderStyle.SizableToolWindow,
            ShowInTaskbar = false,
        };
        var list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, DisplayMember = nameof(TrafficObject.Name) };
        list.Items.AddRange(objects);
        list.SelectedItem = objects.FirstOrDefault(o => current != null && o.Guid == current.InternalID);
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = list.SelectedItem != null };
        var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        buttons.Controls.AddRange(new Control[] { cancel, ok });
        list.SelectedIndexChanged += (s, e) => ok.Enabled = list.SelectedItem != null;
        list.DoubleClick += (s, e) =>
        {
            if (list.SelectedItem != null)
                form.DialogResult = DialogResult.OK;
        };
        form.Controls.Add(list);
        form.Controls.Add(buttons);
        form.AcceptButton = ok;
        form.CancelButton = cancel;
        return form.ShowDialog() == DialogResult.OK && list.SelectedItem is TrafficObject chosen
            ? new VMTrafficObject(chosen)
            : current;
    }
}

public static class BitmapExtensions
{
    /// <summary>Converts a GDI+ bitmap into a frozen WPF bitmap (through a PNG stream).</summary>
    public static BitmapSource ToBitmapSource(this Bitmap bitmap)
    {
        using var stream = new MemoryStream();
        bitmap.Save(stream, ImageFormat.Png);
        stream.Position = 0;
        BitmapFrame frame = BitmapFrame.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
        frame.Freeze();
        return frame;
    }
}

// Stand-in for torneTec.QuaraRia.RoadGenerator.ImportConfigurationData (the OpenDRIVE import configuration, not available):
// file header and the signal/object mappings onto traffic objects.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.ImportConfigurationData;

/// <summary>Base of the configuration items: raises PropertyChanged when a value changes.</summary>
public abstract class ConfigItem : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    protected void Set<T>(ref T field, T value, [CallerMemberName] string name = null)
    {
        if (Equals(field, value))
            return;
        field = value;
        OnPropertyChanged(name);
    }

    protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}

/// <summary>The OpenDRIVE import configuration: header and mappings.</summary>
public class OpenDriveConfig
{
    public Header Header { get; } = new();
    public Mapping Mapping { get; } = new();
}

public class Header : ConfigItem
{
    private string version, author, company, dateModified;

    public string Version { get => version; set => Set(ref version, value); }
    public string Author { get => author; set => Set(ref author, value); }
    public string Company { get => company; set => Set(ref company, value); }
    public string DateModified { get => dateModified; set => Set(ref dateModified, value); }
}

/// <summary>The signal and object mappings, in order.</summary>
public class Mapping
{
    public ObservableCollection<SignalMapping> SignalMappings { get; } = new();
    public ObservableCollection<ObjectMapping> ObjectMappings { get; } = new();
}

/// <summary>An OpenDRIVE signal, identified by country, type, subtype, value and text.</summary>
public class SignalFrom : ConfigItem
{
    private string country, type, subtype, text;
    private double? value;

    public string Country { get => country; set => Set(ref country, value); }
    public string Type { get => type; set => Set(ref type, value); }
    public string Subtype { get => subtype; set => Set(ref subtype, value); }
    public double? Value { get => this.value; set => Set(ref this.value, value); }
    public string Text { get => text; set => Set(ref text, value); }
}

/// <summary>An OpenDRIVE object, identified by type, subtype and name.</summary>
public class ObjectFrom : ConfigItem
{
    private string type, subtype, name;

    public string Type { get => type; set => Set(ref type, value); }
    public string Subtype { get => subtype; set => Set(ref subtype, value); }
    public string Name { get => name; set => Set(ref name, value); }
}

/// <summary>
/// The traffic object a mapping leads to, by Guid and relative path; both are kept in step through the
/// traffic-object service.
/// </summary>
public class ToType : ConfigItem
{
    private Guid guid;
    private string relativePath;
    private object target;

    private static ITrafficObjectService Service => FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>().Instance;

    public Guid Guid
    {
        get => guid;
        set
        {
            Set(ref guid, value);
            OnPropertyChanged(nameof(IsValid));
        }
    }

    public string RelativePath { get => relativePath; set => Set(ref relativePath, value); }

    /// <summary>Another mapping target than a traffic object (such mappings are not edited in the view).</summary>
    public object Target { get => target; set => Set(ref target, value); }

    /// <summary>True when the traffic object exists in the traffic-object service.</summary>
    public bool IsValid => Service.GetItem(Guid) != null;

    public void SetGuidAndUpdateRelativePath(Guid value)
    {
        Guid = value;
        RelativePath = Service.GetItem(value)?.Path ?? string.Empty;
    }

    public void SetRelativePathAndUpdateGuid(string value)
    {
        RelativePath = value;
        Guid = Service.GetItem(Guid.Empty, value)?.Guid ?? Guid.Empty;
    }
}

public class SignalMapping : ConfigItem
{
    private string description;
    private SignalFrom from;
    private ToType to;

    public string Description { get => description; set => Set(ref description, value); }
    public SignalFrom From { get => from; set => Set(ref from, value); }
    public ToType To { get => to; set => Set(ref to, value); }
}

public class ObjectMapping : ConfigItem
{
    private string description;
    private ObjectFrom from;
    private ToType to;

    public string Description { get => description; set => Set(ref description, value); }
    public ObjectFrom From { get => from; set => Set(ref from, value); }
    public ToType To { get => to; set => Set(ref to, value); }
}

// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road (road data layer, not available):
// small junction items: map start point and the traffic-light controller (lane links: LaneLink in Road/Lanes.cs).
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

/// <summary>Start point of a junction surface map: X/Y relative to the junction reference point, Rho its heading [°].</summary>
[DataContract]
public class JunctionMapPoint : MapPoint
{
    [DataMember] private double rho;
    public JunctionMapPoint() { }
    public JunctionMapPoint(double x, double y, double rho, Type mapType) : base(x, y, mapType) => this.rho = rho;
    public double Rho { get => rho; set => SetProperty(ref rho, value); }
}

/// <summary>The V2X traffic-light controller of a junction: its signal groups, with IDs unique within the junction.</summary>
[DataContract]
public class V2XTrafficLightController : Element, IV2XTrafficLightController
{
    [DataMember] private ObservableCollection<IV2XSignalGroup> signalGroups = new();

    public V2XTrafficLightController(Junction owner) => Owner = owner;

    public Junction Owner { get; internal set; }
    public ObservableCollection<IV2XSignalGroup> SignalGroupList => signalGroups;

    /// <summary>Adds the group, gives it to the junction and a free ID if its ID is taken.</summary>
    public void AddSignalGroup(IV2XSignalGroup signalGroup)
    {
        if (signalGroup == null || signalGroups.Contains(signalGroup)) return;
        if (signalGroup is V2XSignalGroup g)
        {
            g.Owner = Owner;
            if (signalGroups.Any(s => s.ID == g.ID)) g.ID = signalGroups.Max(s => s.ID) + 1;
        }
        signalGroups.Add(signalGroup);
        OnPropertyChanged(nameof(SignalGroupList));
    }

    public void RemoveSignalGroup(int id)
    {
        var group = signalGroups.FirstOrDefault(s => s.ID == id);
        if (group == null) return;
        signalGroups.Remove(group);
        if (group is V2XSignalGroup g) g.Owner = null;
        OnPropertyChanged(nameof(SignalGroupList));
    }

    internal void AttachOwner(Junction owner)
    {
        Owner = owner;
        foreach (var g in signalGroups.OfType<V2XSignalGroup>()) g.Owner = owner;
    }
}

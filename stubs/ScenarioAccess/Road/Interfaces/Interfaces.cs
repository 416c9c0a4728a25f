// Stand-in for torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces (road data layer, not available):
// the interfaces the view support talks to the data classes through, with the members it calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using torneTec.ScenarioManagement.ScenarioAccess.Data.AliasSupport.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

public interface IPoint { double X { get; set; } double Y { get; set; } }
public interface IPositionExtended { double ReadOnlyX { get; } double ReadOnlyY { get; } }
public interface ISplineVector : IPoint { }
public interface INamedElement { string Name { get; } }
public interface IUniqueID { int ID { get; } }

/// <summary>A data object that properties can be aliased on.</summary>
public interface IPropertyReferenceContainer
{
    ReadOnlyObservableCollectionWithPublicEvents<IPropertyReference> ReadOnlyPropertyReferenceList { get; }
    void CreateNewAliasVariable(string propertyName, string displayName, string description);
    void RemoveAllPropertyReferences(string propertyName);
}

public interface IConnectionPoint : IPropertyReferenceContainer, INotifyPropertyChanged
{
    IPositionExtended AbsolutePositionExtended { get; }
    IConnectionPoint CounterPart { get; }
    ILaneSection CurrentLaneSection { get; }
    ILaneSection LaneSection { get; }
    bool IsConnected { get; }
    bool IsValid { get; }
    int Orientation { get; }
    object Owner { get; }
    ConnectionPointViolationTypes Violation { get; }
    /// <summary>The view model wrapping this point (set by the view model).</summary>
    object Wrapper { get; set; }
    bool AdaptFromCounterpart();
    void CheckConnection();
    void Disconnect();
    void ModifyAndConnect(IConnectionPoint counterPart);
    void MoveAndConnect(IConnectionPoint counterPart);
}
public interface IRoadConnectionPoint : IConnectionPoint { }
public interface IJunctionConnectionPointExtended : IConnectionPoint { }
public interface IRoad { IEnumerable<IConnectionPoint> ConnectionPointsExtended { get; } }

public interface ILaneSection
{
    object Owner { get; }
    INotifyCollectionChanged Lanes { get; }
    IEnumerable<IBasicLane> GetLaneList();
}
public interface IBasicLane
{
    ILaneSection Owner { get; }
    int LaneIndex { get; }
    DrivingDirectionTypes DrivingDirection { get; }
    IV2XLaneProperties V2XLaneProperties { get; }
    ReadOnlyObservableCollectionWithPublicEvents<ILaneLink> ReadOnlyPredecessorLaneLinks { get; }
    ReadOnlyObservableCollectionWithPublicEvents<ILaneLink> ReadOnlySuccessorLaneLinks { get; }
    bool RemovePredecessorLaneLink(ILaneLink laneLink, bool recursive);
    bool RemoveSuccessorLaneLink(ILaneLink laneLink, bool recursive);
}
public interface ICenterLane : IBasicLane { }
public interface ILaneLink : INotifyPropertyChanged
{
    IBasicLane StartLane { get; }
    IBasicLane TargetLane { get; }
    AllowedManeuverType AllowedManeuver { get; set; }
    bool AddAllowedManeuver(AllowedManeuverType maneuver);
    bool RemoveAllowedManeuver(AllowedManeuverType maneuver);
}
public interface IV2XLaneProperties : IPropertyReferenceContainer, INotifyPropertyChanged
{
    V2XLaneAttributeType LaneAttribute { get; set; }
    V2XLaneSharingType LaneSharing { get; set; }
    int NumberOfGridPoints { get; set; }
    double Radius { get; set; }
    int SignalGroupID { get; set; }
}
public interface IV2XSignalGroup : IUniqueID, INotifyPropertyChanged
{
    string Name { get; set; }
    string Description { get; set; }
    INotifyPropertyChanged Owner { get; }
}
public interface IV2XTrafficLightController
{
    ObservableCollection<IV2XSignalGroup> SignalGroupList { get; }
    void AddSignalGroup(IV2XSignalGroup signalGroup);
    void RemoveSignalGroup(int id);
}

public interface IItemHandler<TKey, TItem> { int Count { get; } }
public interface ILineProperty { }
public interface INode { IPoint AbsolutePosition { get; } IEnumerable<IPositionExtended> ReadonlyAbsoluteCourse { get; } }
public interface ISegment : IPropertyReferenceContainer { ISplineVector AbsoluteStartPosition { get; } ISplineVector AbsoluteEndPosition { get; } }
public interface IShape { void ChangeShapeObjectType(ShapeObjectTypes type); }
public interface IPositionMarker { }
public interface IEnvironmentObject { }
public interface IESBaseItem { }
public interface ICheckedTrajectory { }
public interface IRouteSection { }

/// <summary>A rectangular table of values (a table map or one of its axes).</summary>
public interface ITable
{
    double this[int row, int column] { get; set; }
}
public interface IMap<T> { MapTypes Type { get; } }
public interface ITableMap<T> : IMap<T> { ITableMap<T> ImportMATFile(string filePath, out bool startPointDefined); }

/// <summary>Read-only view on an observable collection whose change events are public.</summary>
[Serializable]
public class ReadOnlyObservableCollectionWithPublicEvents<T> : ReadOnlyObservableCollection<T>
{
    public ReadOnlyObservableCollectionWithPublicEvents(ObservableCollection<T> list) : base(list) { }

    [field: NonSerialized] public event NotifyCollectionChangedEventHandler CollectionChangedEvent;

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs args)
    {
        base.OnCollectionChanged(args);
        CollectionChangedEvent?.Invoke(this, args);
    }

    public int FindIndex(Predicate<T> match)
    {
        for (int i = 0; i < Count; i++)
            if (match(this[i])) return i;
        return -1;
    }
}

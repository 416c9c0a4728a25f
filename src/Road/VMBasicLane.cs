/*
 * Presents a road lane to a property grid by wrapping a model BasicLane, which each subclass
 * supplies through EncapsulatedObject along with the concrete property implementations. The
 * lane-link collections and the link-adding calls pass straight through to the wrapped lane.
 * FilterModify hides the preferred-direction properties according to the DrivingDirection flags.
 * Serialize and Deserialize round-trip only the model lane through an XML data contract
 * serializer. Deserialize then chooses the matching view-model subclass to wrap the result.
 */
using System;
using System.ComponentModel;
using System.IO;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road;

[Serializable]
public abstract class VMBasicLane : VMPropertyReferenceContainer
{
    /// <summary>
    /// Expression-bodied, so every access asks the factory manager for a new serializer; no
    /// instance is cached between Serialize and Deserialize calls.
    /// </summary>
    private static IXmlDataContractSerializer SerializeHelper => FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create();

    [Browsable(false)]
    public ReadOnlyObservableCollectionWithPublicEvents<ILaneLink> ReadOnlySuccessorLaneLinks => EncapsulatedObject.ReadOnlySuccessorLaneLinks;

    [Browsable(false)]
    public ReadOnlyObservableCollectionWithPublicEvents<ILaneLink> ReadOnlyPredecessorLaneLinks => EncapsulatedObject.ReadOnlyPredecessorLaneLinks;

    [Browsable(false)]
    public abstract BasicLane EncapsulatedObject { get; }

    [DependencyInvokeBinding("IsDrivable", true)]
    [LocalizedCategory("XGrid_LaneCategory")]
    [LocalizedDescription("XGrid_LaneIsPreferredDirectDescription")]
    [LocalizedDisplayName("XGrid_LaneIsPreferredDirect")]
    [SortOrder(50)]
    [HelpID(528482304)]
    public abstract bool IsPreferredDirect { get; set; }

    [DependencyInvokeBinding("IsDrivable", true)]
    [LocalizedCategory("XGrid_LaneCategory")]
    [LocalizedDescription("XGrid_LaneIsPreferredOncomingDescription")]
    [LocalizedDisplayName("XGrid_LaneIsPreferredOncoming")]
    [SortOrder(45)]
    [HelpID(528482305)]
    public abstract bool IsPreferredOncoming { get; set; }

    [LocalizedCategory("XGrid_LaneCategory")]
    [LocalizedDescription("XGrid_LaneIsDrivableDescription")]
    [LocalizedDisplayName("XGrid_LaneIsDrivable")]
    [SortOrder(40)]
    [HelpID(528482800)]
    public abstract bool IsDrivable { get; set; }

    /// <summary>
    /// Shown read-only in the grid, but code can still assign it through the setter.
    /// </summary>
    [LocalizedCategory("XGrid_LaneCategory")]
    [LocalizedDescription("XGrid_LaneIndexDescription")]
    [LocalizedDisplayName("XGrid_LaneIndex")]
    [ReadOnly(true)]
    [SortOrder(80)]
    [HelpID(528482306)]
    public abstract int LaneIndex { get; set; }

    /// <summary>
    /// Accepted values run from 0 to 1E+06 metres and are shown with at most two decimals, so 3.456
    /// displays as "3.46" and 3.5 as "3.5".
    /// </summary>
    [LocalizedCategory("XGrid_LaneCategory")]
    [LocalizedDescription("XGrid_LaneWidthDescription")]
    [LocalizedDisplayName("XGrid_LaneWidth")]
    [RangeCheck(0.0, 1E+06)]
    [SortOrder(70)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482307)]
    public abstract double Width { get; set; }

    [Browsable(false)]
    public abstract DrivingDirectionTypes DrivingDirection { get; set; }

    [LocalizedCategory("XGrid_V2XCategory")]
    [SortOrder(40)]
    [HelpID(503316496)]
    public abstract VMV2XLaneProperties V2XLaneProperties { get; }

    public VMBasicLane(IPropertyReferenceContainer encapsulatedObject)
        : base(encapsulatedObject)
    {
    }

    /// <summary>
    /// Returns whatever the wrapped lane returns, with the optional arguments passed on unchanged.
    /// </summary>
    public bool AddSuccessorLaneLink(int index, bool recursive = false, IRoadConnectionPoint connectionPoint = null, AllowedManeuverType allowedManeuver = AllowedManeuverType.NotDefined)
    {
        return EncapsulatedObject.AddSuccessorLaneLink(index, recursive, connectionPoint, allowedManeuver);
    }

    public bool AddPredecessorLaneLink(int index, bool recursive = false, IRoadConnectionPoint connectionPoint = null, AllowedManeuverType allowedManeuver = AllowedManeuverType.NotDefined)
    {
        return EncapsulatedObject.AddPredecessorLaneLink(index, recursive, connectionPoint, allowedManeuver);
    }

    /// <summary>
    /// Returns null in place of a descriptor for a preferred-direction property that does not fit
    /// the lane's DrivingDirection. For example, a lane with only the Left flag loses
    /// IsPreferredDirect but keeps IsPreferredOncoming.
    /// </summary>
    protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
    {
        if (originalPropertydescriptor == null)
        {
            return null;
        }

        // The match is an exact, case-sensitive comparison against the property name.
        if (originalPropertydescriptor.Name.Equals("IsPreferredDirect") && !DrivingDirection.HasFlag(DrivingDirectionTypes.Right))
        {
            return null;
        }

        if (originalPropertydescriptor.Name.Equals("IsPreferredOncoming") && !DrivingDirection.HasFlag(DrivingDirectionTypes.Left))
        {
            return null;
        }

        return base.FilterModify(originalPropertydescriptor);
    }

    public override string ToString()
    {
        // A lane with LaneIndex -2 prints as "Lane -2".
        return "Lane " + LaneIndex;
    }

    public static MemoryStream Serialize(VMBasicLane item)
    {
        // Writes the wrapped model lane, not the view model, so the stream carries no view-model
        // state.
        return SerializeHelper.Serialize(item.EncapsulatedObject);
    }

    public static VMBasicLane Deserialize(MemoryStream item, bool junction = false)
    {
        BasicLane basicLane = SerializeHelper.Deserialize<BasicLane>(item);
        // The junction flag takes priority over the runtime type, so any deserialized lane becomes
        // a VMJunctionLane when it is set.
        if (junction)
        {
            return new VMJunctionLane(basicLane);
        }

        if (basicLane is CenterLane centerLane)
        {
            return new VMCenterLane(centerLane);
        }

        if (basicLane is Lane lane)
        {
            return new VMLane(lane);
        }

        // Any BasicLane that is neither a CenterLane nor a Lane yields null, so callers must
        // handle a null result.
        return null;
    }
}

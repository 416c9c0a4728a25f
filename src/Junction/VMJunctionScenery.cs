/*
 * Abstract base for junction scenery view models that wrap an EnvironmentSection, declaring the
 * grid-facing margin and type properties that subclasses supply. It also offers static XML
 * serialization to and from memory streams. Both directions work on the wrapped section rather
 * than on the view model, and Deserialize picks the concrete wrapper from the section's Type.
 */
using System.ComponentModel;
using System.IO;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Core;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  [System.Serializable]
  [TypeConverter(typeof(SceneryConverter))]
  public abstract class VMJunctionScenery : VMPropertyReferenceContainer
  {
    /// <summary>
    /// Serialize writes whatever section this returns, so this property alone decides what a
    /// serialized copy contains.
    /// </summary>
    internal abstract EnvironmentSection EncapsulatedObject { get; }

    [LocalizedCategory("XGrid_ScenerySectionCategory")]
    [LocalizedDescription("XGrid_ScenerySectionMarginDescription")]
    [LocalizedDisplayName("XGrid_ScenerySectionMargin")]
    [SortOrder(50)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482431)]
    public abstract double Margin { get; set; }

    [Browsable(false)]
    public abstract SceneryTypes Type { get; set; }

    /// <summary>
    /// Shown read-only in the grid, while the writable Type is hidden from it.
    /// </summary>
    [LocalizedCategory("XGrid_ScenerySectionCategory")]
    [LocalizedDescription("XGrid_ScenerySectionTypeDescription")]
    [LocalizedDisplayName("XGrid_ScenerySectionType")]
    [ReadOnly(true)]
    [SortOrder(90)]
    [HelpID(528482432)]
    public abstract SceneryTypes TypeForXGrid { get; }

    #region private properties

    /// <summary>
    /// Each access asks the factory manager for a newly created serializer instead of keeping one.
    /// </summary>
    private static IXmlDataContractSerializer SerializeHelper { get { return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create(); } }

    #endregion private properties

    public VMJunctionScenery(EnvironmentSection encapsulatedObject) : base(encapsulatedObject)
    {
    }

    /// <summary>
    /// Deserializes data from a MemoryStream. 
    /// </summary>
    /// <param name="item">The MemoryStream which contains the Scenery.</param>
    /// <returns>
    /// The created object.
    /// </returns>
    public static VMJunctionScenery Deserialize(MemoryStream item)
    {
      //use the SerializeHelper to deserialize the passing memoryStream
      var innerObject = SerializeHelper.Deserialize<EnvironmentSection>(item);

      switch(innerObject.Type)
      {
        case EnvironmentSectionTypes.Batter:
          return new VMJunctionESBatter(innerObject as ESBatter);
        case EnvironmentSectionTypes.Bridge:
        // Bridge and every type without its own case fall through to the bridge wrapper. Because
        // the cast uses as, a section that is not an ESBridge reaches that constructor as null.
        default:
          return new VMJunctionESBridge(innerObject as ESBridge);
      }
    }

    /// <summary>
    /// Serializes the current item to a MemoryStream.
    /// </summary>
    /// <param name="item">The VMScenery item which should be serialized.</param>
    /// <returns>Returns the MemoryStream which contains the serialized scenery.</returns>
    public static MemoryStream Serialize(VMJunctionScenery item)
    {
      // Only the wrapped section is written, so the view model's own state is not part of the
      // stream.
      return SerializeHelper.Serialize(item.EncapsulatedObject);
    }
  }
}

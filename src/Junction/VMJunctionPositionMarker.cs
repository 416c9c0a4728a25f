using System.ComponentModel;
using System.IO;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Core;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
  [System.Serializable]
  public class VMJunctionPositionMarker : VMPositionMarker
  {

    private JunctionPositionMarker encapsulatedObject;

    /// <summary>
    /// Each access asks the factory for a new serializer, so nothing is cached between Serialize
    /// and Deserialize calls.
    /// </summary>
    private static IXmlDataContractSerializer SerializeHelper { get { return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create(); } }

    public VMJunctionPositionMarker(JunctionPositionMarker marker) : base(marker)
    {
      encapsulatedObject = marker;
      // Dispose removes this handler with a new delegate instance. That works because delegates
      // compare equal when target and method match.
      encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
    }

    internal JunctionPositionMarker EncapsulatedObject
    {
      get
      {
        return encapsulatedObject;
      }
    }

    #region User specific properties        

    /// <summary>
    /// Gets or sets the X coordinate relative to the junction's reference point.
    /// </summary>
    [LocalizedCategory("XGrid_Category_RelativePosition", -2)]
    [LocalizedDescription("XGrid_PointXDescription")]
    [LocalizedDisplayName("XGrid_PointX")]
    [SortOrder(2)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482400)]
    public double RelativeX
    {
      get
      {
        return encapsulatedObject.RelativeX;
      }
      set
      {
        encapsulatedObject.RelativeX = value;
      }
    }

    /// <summary>
    /// Gets or sets the Y coordinate relative to the junction's reference point.
    /// </summary>
    [LocalizedCategory("XGrid_Category_RelativePosition", -2)]
    [LocalizedDescription("XGrid_PointYDescription")]
    [LocalizedDisplayName("XGrid_PointY")]
    [SortOrder(1)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482401)]
    public double RelativeY
    {
      get
      {
        return encapsulatedObject.RelativeY;
      }
      set
      {
        encapsulatedObject.RelativeY = value;
      }
    }

    /// <summary>
    /// Gets or sets the absolute X coordinate.
    /// </summary>
    [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
    [LocalizedDescription("XGrid_PointXDescription")]
    [LocalizedDisplayName("XGrid_PointX")]
    [SortOrder(2)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482565)]
    public double WriteableAbsoluteX
    {
      get
      {
        return encapsulatedObject.AbsoluteX;
      }
      set
      {
        encapsulatedObject.AbsoluteX = value;
      }
    }

    /// <summary>
    /// Gets or sets the absolute Y coordinate.
    /// </summary>
    [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
    [LocalizedDescription("XGrid_PointYDescription")]
    [LocalizedDisplayName("XGrid_PointY")]
    [SortOrder(1)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482566)]
    public double WriteableAbsoluteY
    {
      get
      {
        return encapsulatedObject.AbsoluteY;
      }
      set
      {
        encapsulatedObject.AbsoluteY = value;
      }
    }

    #endregion User specific properties

    /// <summary>
    /// Deserializes data from a MemoryStream. 
    /// </summary>
    /// <param name="item">The MemoryStream which contains the JunctionMarker.</param>
    /// <returns>The created object. The null reference is returned if the initialization fails.</returns>
    public static VMJunctionPositionMarker Deserialize(MemoryStream item)
    {
      var innerObject = SerializeHelper.Deserialize<JunctionPositionMarker>(item);
      // A failed deserialization yields null. In that case no view model is created and no handler
      // is attached.
      var vmObject = innerObject == null ? null : new VMJunctionPositionMarker(innerObject);
      return vmObject;
    }

    /// <summary>
    /// Serializes the current marker to a MemoryStream.
    /// </summary>
    /// <param name="item">The VMJunctionPositionMarker item which should be serialized.</param>
    /// <returns>Returns the MemoryStream which contains the serialized Marker.</returns>
    public static MemoryStream Serialize(VMJunctionPositionMarker item)
    {
      // The item must not be null, since its EncapsulatedObject is read directly.
      return SerializeHelper.Serialize<JunctionPositionMarker>(item.EncapsulatedObject);
    }

    /// <summary>
    /// Disposes all added event handlers.
    /// </summary>
    public override void Dispose()
    {
      if(encapsulatedObject != null)
      {
        encapsulatedObject.PropertyChanged -= new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
      }

      base.Dispose();
    }

    /// <summary>
    /// Allows to modify the context menu items of a property.
    /// </summary>
    /// <param name="items">The ContextMenu items.</param>
    /// <param name="propertyName">Name of the property.</param>
    protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName = null)
    {
      // Absolute coordinates, in both the read-only and writable forms, get no context menu items.
      // Other names, and a null name, go to the base.
      if(propertyName?.Equals("AbsoluteX") == true
        || propertyName?.Equals("AbsoluteY") == true
        || propertyName?.Equals("WriteableAbsoluteX") == true
        || propertyName?.Equals("WriteableAbsoluteY") == true
        )
      {
        return;
      }

      base.ModifyContextMenuItems(items, propertyName);
    }

    #region eventhandling
    /// <summary>
    /// Forwards the EncapsulatedObject's PropertyChanged event.
    /// </summary>
    /// <param name="sender">The object which fired the event.</param>
    /// <param name="e">PropertyChanged arguments.</param>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      FirePropertyChangedEvent(e.PropertyName);
      // Absolute X follows from the relative X and the reference X. A change to either also raises
      // both absolute X names so their grid rows refresh. The Y block below does the same.
      if(e.PropertyName.Equals("RelativeX") || e.PropertyName.Equals("X"))
      {
        FirePropertyChangedEvent("AbsoluteX");
        FirePropertyChangedEvent("WriteableAbsoluteX");
      }
      if(e.PropertyName.Equals("RelativeY") || e.PropertyName.Equals("Y"))
      {
        FirePropertyChangedEvent("AbsoluteY");
        FirePropertyChangedEvent("WriteableAbsoluteY");
      }
    }
    #endregion eventhandling

  }
}

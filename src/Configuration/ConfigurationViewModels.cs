using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;

using DevExpress.XtraEditors.DXErrorProvider;

using torneTec.QuaraRia.BaseLibraries.CommonUtils;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.RoadGenerator.ImportConfigurationData;
using torneTec.QuaraRia.TrafficObjectManagerUI;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject;
using torneTec.ScenarioManagement.ScenarioAccess.Data.TrafficObject.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using PropertyGrid = torneTec.Visualization.PropertyGrid;


namespace torneTec.QuaraRia.RoadGenerator.GUI.Configuration
{
  /// <summary>
  /// View model for an object mapping of the import configuration.
  /// </summary>
  public class VMObjectMapping : VMBase, DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo
  {
    /// <summary>
    /// Set once by SetObjectMapping. It is null before that and after Dispose, and then every
    /// mapped property throws.
    /// </summary>
    private ObjectMapping objectMapping;

    /// <summary>
    /// Resolved through the factory on every access, so Image and TrafficObjectName each resolve it
    /// twice per read.
    /// </summary>
    private ITrafficObjectService TrafficObjectService => torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>().Instance;

    #region constructor

    public VMObjectMapping()
    {
      // default constructor necessary for xml deserialization
    }

    public VMObjectMapping(ObjectMapping om)
    {
      SetObjectMapping(om);
    }
    #endregion

    /// <summary>
    /// set a object mapping which was read from xml 
    /// </summary>
    internal void SetObjectMapping(ObjectMapping om)
    {
      // Only the first mapping is taken and later calls are ignored, so a view model stays bound
      // to one mapping. The mapping must have non-null From and To.
      if (objectMapping == null)
      {
        objectMapping = om;
        objectMapping.From.PropertyChanged += PropertyChangedHandler;
        objectMapping.To.PropertyChanged += PropertyChangedHandler;
        objectMapping.PropertyChanged += PropertyChangedHandler;
      }
    }

    /// <summary>
    /// Forwards model changes under the same property name, so the grid refreshes when the mapping
    /// is changed outside this view model.
    /// </summary>
    private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
    {
      FirePropertyChangedEvent(e.PropertyName);
    }

    internal ObjectMapping ObjectMapping => objectMapping;

    #region odrTypeProperties

    /// <summary>
    ///   Gets/sets the type.
    /// </summary>
    [LocalizedCategory("XGrid_OdicObjectFromCategory", 5)]
    [PropertyGrid.SortOrder(10)]
    [HelpID(528482771)]
    public string Type
    {
      get
      {
        return objectMapping.From.Type;
      }
      set
      {
        // Each edit is its own undo step, and the notification is raised inside the recording.
        using (UndoRedoStackManager.Instance.StartRecording("Edit Type"))
        {
          objectMapping.From.Type = value;
          FirePropertyChangedEvent("Type");
        }
      }
    }

    /// <summary>
    ///   Gets/sets the subtype.
    /// </summary>
    [LocalizedCategory("XGrid_OdicObjectFromCategory", 5)]
    [PropertyGrid.SortOrder(12)]
    [HelpID(528482771)]
    public string Subtype
    {
      get
      {
        return objectMapping.From.Subtype;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Subtype"))
        {
          objectMapping.From.Subtype = value;
          FirePropertyChangedEvent("Subtype");
        }
      }
    }

    /// <summary>
    ///   Gets/sets the name.
    /// </summary>
    [LocalizedCategory("XGrid_OdicObjectFromCategory", 5)]
    [PropertyGrid.SortOrder(15)]
    [HelpID(528482771)]
    public string Name
    {
      get
      {
        return objectMapping.From.Name;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Name"))
        {
          objectMapping.From.Name = value;
          FirePropertyChangedEvent("Name");          
        }
      }
    }

    #endregion

    #region trafficObjectProperties

    /// <summary>
    ///   Gets/sets the guid.
    /// </summary>
    [LocalizedCategory("XGrid_OdicMappedTrafficObjectCategory", 2)]
    [PropertyGrid.SortOrder(21)]
    [ReadOnly(true)]
    [HelpID(528482772)]
    public Guid Guid
    {
      get
      {
        return objectMapping.To.Guid;
      }
      // Changes the model without an undo recording; SetGuidAndUpdateRelativePath below wraps the
      // same call in one. The grid shows Guid read-only.
      set
      {
        objectMapping.To.SetGuidAndUpdateRelativePath(value);
        FirePropertyChangedEvent("Guid");
      }
    }

    /// <summary>
    ///   Gets/sets the relative path.
    /// </summary>
    [LocalizedCategory("XGrid_OdicMappedTrafficObjectCategory")]
    [PropertyGrid.SortOrder(20)]
    [HelpID(528482773)]
    public string RelativePath
    {
      get
      {
        return objectMapping.To.RelativePath;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit relative Path"))
        {
          // Only RelativePath is announced here. Other changes on To reach the grid through the
          // forwarded PropertyChanged.
          objectMapping.To.SetRelativePathAndUpdateGuid(value);
          FirePropertyChangedEvent("RelativePath");

        }
      }


    }

    /// <summary>
    /// Gets/sets the image.
    /// </summary>
    [CellHeight(128)] // minimum Height of Image
    [LocalizedCategory("XGrid_OdicMappedTrafficObjectCategory")]
    [LocalizedDescription("XGrid_RoadNetworkObject_ImageDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkObject_Image")]
    [OwnerDrawCell(typeof(ImageCellContent))]
    [TypeConverter(typeof(TypeConverter))] // prevent proper type converter gets into effect
    [SortOrder(-1)]
    [HelpID(528482774)]
    public Image Image
    {
      get
      {
        // Looks the item up by Guid, then loads it by Guid and path. Returns null when the Guid is
        // unknown. A new VMTrafficObject is built on every read.
        IItem i = TrafficObjectService.GetItem(Guid);
        if (i != null)
        {
          TrafficObject o = TrafficObjectService.GetItem(Guid, i.Path) as TrafficObject;
          VMTrafficObject t = new VMTrafficObject(o);
          return t.ImageForXGrid;
        }
        return null;
      }
    }


    /// <summary>
    /// Gets/sets the name.
    /// </summary>
    [LocalizedCategory("XGrid_OdicMappedTrafficObjectCategory")]
    [LocalizedDescription("XGrid_RoadNetworkObject_NameDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkObject_Name")]
    [SortOrder(22)]
    [HelpID(528482775)]
    public string TrafficObjectName
    {
      get
      {
        // Empty string when no item has this Guid.
        IItem i = TrafficObjectService.GetItem(Guid);
        if (i != null)
        {
          TrafficObject o = TrafficObjectService.GetItem(Guid, i.Path) as TrafficObject;
          VMTrafficObject t = new VMTrafficObject(o);
          return t.Name;
        }
        return "";
      }
    }

    #endregion

    #region generalProperties

    /// <summary>
    ///   Gets/sets the description.
    /// </summary>
    [LocalizedCategory("XGrid_OdicMappingGeneralCategory", 1)]
    [HelpID(528482776)]
    public string Description
    {
      get
      {
        return objectMapping.Description;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Description"))
        {
          objectMapping.Description = value;
          FirePropertyChangedEvent("Description");
        }
      }
    }

    #endregion

    /// <summary>
    /// gets is the mapping valid
    /// </summary>
    public bool IsValid => objectMapping.To.IsValid;

    /// <summary>
    /// Assigns a traffic object as one undo step, for callers outside the grid.
    /// </summary>
    public void SetGuidAndUpdateRelativePath(Guid guid)
    {
      using (UndoRedoStackManager.Instance.StartRecording("Assign Trafficobject"))
      {
        ObjectMapping.To.SetGuidAndUpdateRelativePath(guid);
      }
    }

    #region interface IDisposeable
    /// <summary>
    /// possible override for view models which needs to be disposed or unhook events etc.
    /// </summary>
    public override void Dispose()
    {
      // Needs a mapping to be set. Removes the three handlers added by SetObjectMapping and drops
      // the mapping, so a second call throws.
      objectMapping.From.PropertyChanged -= PropertyChangedHandler;
      objectMapping.To.PropertyChanged -= PropertyChangedHandler;
      objectMapping.PropertyChanged -= PropertyChangedHandler;
      objectMapping = null;
    }
    #endregion

    #region IXGridRow

    /// <summary>
    /// This method is called immediately after ErrorInfo is initialized. You can use this method to implement any code if necessary.
    /// For instance, the object’s property value may have been changed, or you may determine an error for the entire object or for a column other than the current one by this property name. 
    /// </summary>
    /// <param name="propertyName">The name of the current property.</param>
    /// <param name="info">Provides error information.</param>
    public void GetPropertyError(string propertyName, ErrorInfo info)
    {
    }

    /// <summary>
    /// This method is called immediately after ErrorInfo is initialized. You can use this method to implement any code if necessary.
    /// For instance, if the object’s property value has been changed. 
    /// </summary>
    /// <param name="info">Provides error information.</param>

    public void GetError(ErrorInfo info)
    {
      // Reports the error for the whole row with a fixed text. GetPropertyError adds nothing, so
      // no single cell is marked.
      if (IsValid == false)
      {
        info.ErrorText = "The mapped traffic object doesn't exist in current project context.";
      }
    }

    #endregion
  }


  /// <summary>
  /// View model for a signal mapping of the import configuration.
  /// </summary>
  public class VMSignalMapping : VMBase, DevExpress.XtraEditors.DXErrorProvider.IDXDataErrorInfo
  {
    /// <summary>
    /// Set once by SetSignalMapping. It is null before that and after Dispose, and then every
    /// mapped property throws.
    /// </summary>
    private SignalMapping signalMapping;
    /// <summary>
    /// Resolved through the factory on every access.
    /// </summary>
    private ITrafficObjectService TrafficObjectService => torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<ITrafficObjectServiceHolder>().Instance;
    #region constructor

    public VMSignalMapping()
    {
      // default constructor necessary for xml deserialization
    }

    public VMSignalMapping(SignalMapping sm)
    {
      SetSignalMapping(sm);
    }
    #endregion

    /// <summary>
    /// set a signal mapping which was read from xml 
    /// </summary>
    internal void SetSignalMapping(SignalMapping sm)
    {
      // Only the first mapping is taken. The mapping must have non-null From and To.
      if (signalMapping == null)
      {
        signalMapping = sm;
        signalMapping.From.PropertyChanged += PropertyChangedHandler;
        signalMapping.To.PropertyChanged += PropertyChangedHandler;
        signalMapping.PropertyChanged += PropertyChangedHandler;
      }
    }

    /// <summary>
    /// Forwards model changes under the same property name.
    /// </summary>
    private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
    {
      FirePropertyChangedEvent(e.PropertyName);
    }

    internal SignalMapping SignalMapping => signalMapping;

    #region odrTypeProperties

    /// <summary>
    ///   Gets/sets the country.
    /// </summary>
    [LocalizedCategory("XGrid_OdicSignalFromCategory", 5)]
    [PropertyGrid.SortOrder(14)]
    [HelpID(528482777)]
    public string Country
    {
      get
      {
        return signalMapping.From.Country;
      }
      set
      {
        // Each edit is its own undo step.
        using (UndoRedoStackManager.Instance.StartRecording("Edit Country"))
        {
          signalMapping.From.Country = value;
          FirePropertyChangedEvent("Country");
        }
      }
    }

    /// <summary>
    ///   Gets/sets the type.
    /// </summary>
    [LocalizedCategory("XGrid_OdicSignalFromCategory")]
    [PropertyGrid.SortOrder(13)]
    [HelpID(528482778)]
    public string Type
    {
      get
      {
        return signalMapping.From.Type;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Type"))
        {
          signalMapping.From.Type = value;
          FirePropertyChangedEvent("Type");
        }
      }
    }

    /// <summary>
    ///   Gets/sets the subtype.
    /// </summary>
    [LocalizedCategory("XGrid_OdicSignalFromCategory")]
    [PropertyGrid.SortOrder(12)]
    [HelpID(528482779)]
    public string Subtype
    {
      get
      {
        return signalMapping.From.Subtype;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Subtype"))
        {
          signalMapping.From.Subtype = value;
          FirePropertyChangedEvent("Subtype");
        }
      }
    }

    /// <summary>
    ///   Gets/sets the value.
    /// </summary>
    [LocalizedCategory("XGrid_OdicSignalFromCategory")]
    [PropertyGrid.SortOrder(11)]
    [HelpID(528482780)]
    public double? Value
    {
      get
      {
        return signalMapping.From.Value;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Value"))
        {
          signalMapping.From.Value = value;
          FirePropertyChangedEvent("Value");
        }
      }
    }

    /// <summary>
    ///   Gets/sets the text.
    /// </summary>
    [LocalizedCategory("XGrid_OdicSignalFromCategory")]
    [PropertyGrid.SortOrder(10)]
    [HelpID(528482781)]
    public string Text
    {
      get
      {
        return signalMapping.From.Text;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Text"))
        {
          signalMapping.From.Text = value;
          FirePropertyChangedEvent("Text");
        }
      }
    }

    #endregion

    #region trafficObjectProperties

    /// <summary>
    ///   Gets/sets the guid.
    /// </summary>
    [LocalizedCategory("XGrid_OdicMappedTrafficObjectCategory", 2)]
    [PropertyGrid.SortOrder(21)]
    [ReadOnly(true)]
    [HelpID(528482782)]
    public Guid Guid
    {
      get
      {
        return signalMapping.To.Guid;
      }
      set
      {
        // Changes the model without an undo recording; SetGuidAndUpdateRelativePath below records
        // one.
        signalMapping.To.SetGuidAndUpdateRelativePath(value);
        FirePropertyChangedEvent("Guid");
      }
    }

    /// <summary>
    ///   Gets/sets the relative path.
    /// </summary>
    [LocalizedCategory("XGrid_OdicMappedTrafficObjectCategory")]
    [PropertyGrid.SortOrder(20)]
    [HelpID(528482783)]
    public string RelativePath
    {
      get
      {
        return signalMapping.To.RelativePath;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit relative Path"))
        {
          // Only RelativePath is announced here; other changes arrive through the forwarded
          // PropertyChanged.
          signalMapping.To.SetRelativePathAndUpdateGuid(value);
          FirePropertyChangedEvent("RelativePath");

        }
      }


    }

    /// <summary>
    /// Gets/sets the image.
    /// </summary>
    [CellHeight(128)] // minimum Height of Image
    [LocalizedCategory("XGrid_OdicMappedTrafficObjectCategory")]
    [LocalizedDescription("XGrid_RoadNetworkObject_ImageDescription")]
    [LocalizedDisplayName("XGrid_RoadNetworkObject_Image")]
    [OwnerDrawCell(typeof(ImageCellContent))]
    [TypeConverter(typeof(TypeConverter))] // prevent proper type converter gets into effect
    [SortOrder(-1)]
    [HelpID(528482784)]
    public Image Image
    {
      get
      {
        // Two lookups: first by Guid, then by Guid and path. Returns null when the Guid is
        // unknown.
        IItem i = TrafficObjectService.GetItem(Guid);
        if (i != null)
        {
          TrafficObject o = TrafficObjectService.GetItem(Guid, i.Path) as TrafficObject;
          VMTrafficObject t = new VMTrafficObject(o);
          return t.ImageForXGrid;
        }
        return null;
      }
    }


    /// <summary>
    /// Gets/sets the name.
    /// </summary>
    [LocalizedCategory("XGrid_OdicMappedTrafficObjectCategory")]
    [SortOrder(22)]
    [HelpID(528482785)]
    public string Name
    {
      get
      {
        // Empty string when no item has this Guid.
        IItem i = TrafficObjectService.GetItem(Guid);
        if (i != null)
        {
          TrafficObject o = TrafficObjectService.GetItem(Guid, i.Path) as TrafficObject;
          VMTrafficObject t = new VMTrafficObject(o);
          return t.Name;
        }
        return string.Empty;
      }
    }

    #endregion

    #region generalProperties

    /// <summary>
    ///   Gets/sets the description.
    /// </summary>
    [LocalizedCategory("XGrid_OdicMappingGeneralCategory", 1)]
    [HelpID(528482786)]
    public string Description
    {
      get
      {
        return signalMapping.Description;
      }
      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Description"))
        {
          signalMapping.Description = value;
          FirePropertyChangedEvent("Description");
        }
      }
    }

    #endregion

    /// <summary>
    /// gets is the mapping valid
    /// </summary>
    public bool IsValid => signalMapping.To.IsValid;

    /// <summary>
    /// Assigns a traffic object as one undo step.
    /// </summary>
    public void SetGuidAndUpdateRelativePath(Guid guid)
    {
      using (UndoRedoStackManager.Instance.StartRecording("Assign Trafficobject"))
      {
        SignalMapping.To.SetGuidAndUpdateRelativePath(guid);
      }
    }

    #region interface IDisposeable
    /// <summary>
    /// possible override for view models which needs to be disposed or unhook events etc.
    /// </summary>
    public override void Dispose()
    {
      // Needs a mapping to be set; a second call throws.
      signalMapping.From.PropertyChanged -= PropertyChangedHandler;
      signalMapping.To.PropertyChanged -= PropertyChangedHandler;
      signalMapping.PropertyChanged -= PropertyChangedHandler;
      signalMapping = null;
    }
    #endregion

    #region IXGridRow

    /// <summary>
    /// This method is called immediately after ErrorInfo is initialized. You can use this method to implement any code if necessary.
    /// For instance, the object’s property value may have been changed, or you may determine an error for the entire object or for a column other than the current one by this property name. 
    /// </summary>
    /// <param name="propertyName">The name of the current property.</param>
    /// <param name="info">Provides error information.</param>
    public void GetPropertyError(string propertyName, ErrorInfo info)
    {
    }

    /// <summary>
    /// This method is called immediately after ErrorInfo is initialized. You can use this method to implement any code if necessary.
    /// For instance, if the object’s property value has been changed. 
    /// </summary>
    /// <param name="info">Provides error information.</param>

    public void GetError(ErrorInfo info)
    {
      // Reports the error for the whole row with a fixed text.
      if (IsValid == false)
      {
        info.ErrorText = "The mapped traffic object doesn't exist in current project context.";
      }
    }

    #endregion
  }

}

using System;
using System.ComponentModel;
using System.Xml.Serialization;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using RoadGeneratorMessages = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  /// <summary>
  /// Represents the properties of a broken line lane mark
  /// </summary>
  [Serializable()]
  public class VMBrokenLineProperty : VMLineProperty
  {
    #region Fields

    /// <summary>
    /// Encapsulates the model element
    /// </summary>
    private torneTec.QuaraRia.RoadGenerator.Data.BrokenLineProperty m_encapsulatedObject;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructs a new property object
    /// </summary>
    /// <param name="brokenLineProperty">the model object</param>
    public VMBrokenLineProperty(torneTec.QuaraRia.RoadGenerator.Data.BrokenLineProperty brokenLineProperty)
    {
      // The model must not be null, because it is dereferenced at once to subscribe. The
      // subscription keeps this wrapper reachable for as long as the model is.
      this.m_encapsulatedObject = brokenLineProperty;
      this.m_encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
    }

    #endregion

    #region VMLineProperty Members

    /// <summary>
    /// Gets or sets the width of the line
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesWidthDescription")]
    [LocalizedDisplayName("XGrid_LinesWidth")]
    [SortOrder(60)]
    [HelpID(528482332)]
    [RangeCheck(0, 1000000)]
    [DependencyInvokeBinding("IsWidthAndLineColorEditable", true)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    public double Width
    {
      get
      {
        return this.m_encapsulatedObject.Width;
      }
      set
      {
        // This setter does no range check of its own. The 0 to 1000000 limit comes only from the
        // RangeCheck attribute on the property.
        this.m_encapsulatedObject.Width = value;
      }
    }

    #endregion

    #region VMLineProperty Members

    /// <summary>
    /// Gets or sets the length of the break of the line
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesGapDescription")]
    [LocalizedDisplayName("XGrid_LinesGap")]
    [SortOrder(20)]
    [HelpID(528482329)]
    [ReadOnly(true)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    public double Gap
    {
      get
      {
        return this.m_encapsulatedObject.Gap;
      }
      set
      {
        // Gap is read-only in the grid but can still be written from code through this setter.
        this.m_encapsulatedObject.Gap = value;
      }
    }

    /// <summary>
    /// Gets or sets the LineDistanceRatio
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesLineDistanceRatioDescription")]
    [LocalizedDisplayName("XGrid_LinesLineDistanceRatio")]
    [SortOrder(30)]
    [HelpID(528482331)]
    public torneTec.QuaraRia.RoadGenerator.Data.LineDistanceRatio LineDistanceRatio
    {
      get
      {
        return this.m_encapsulatedObject.LineDistanceRatio;
      }
      set
      {
        this.m_encapsulatedObject.LineDistanceRatio = value;
      }
    }

    /// <summary>
    /// Gets or sets the length of the main lines
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesLengthDescription")]
    [LocalizedDisplayName("XGrid_LinesLength")]
    [SortOrder(40)]
    [HelpID(528482330)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    public double Length
    {
      get
      {
        return m_encapsulatedObject.Length;
      }
      set
      {
        m_encapsulatedObject.Length = value;
      }
    }

    /// <summary>
    /// Gets or sets the type of the line color
    /// </summary>
    public override torneTec.QuaraRia.RoadGenerator.Data.LineColors LineColor
    {
      get
      {
        return this.m_encapsulatedObject.LineColor;
      }
      set
      {
        this.m_encapsulatedObject.LineColor = value;
      }
    }

    /// <summary>
    /// Gets the type of the line property
    /// </summary>
    public override torneTec.QuaraRia.RoadGenerator.Data.LineTypes Type
    {
      get
      {
        return m_encapsulatedObject.Type;
      }
    }

    /// <summary>
    /// Gets the width of the line
    /// </summary>
    public override double WidthOfLine
    {
      get
      {
        return m_encapsulatedObject.WidthOfLine;
      }
    }

    /// <summary>
    /// Gets a value determining if the line width and color is editable
    /// </summary>
    [Browsable(false)]
    public bool IsWidthAndLineColorEditable
    {
      get
      {
        return this.m_encapsulatedObject.IsWidthAndLineColorEditable;
      }
    }
    #endregion

    #region Private methods

    /// <summary>
    /// Handle the PropertyChanged event of the encapsulated object
    /// </summary>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The property name is forwarded first and ObjectChanged second, so object-level listeners
      // run after the property-level notification.
      FirePropertyChangedEvent(e.PropertyName);
      FireObjectChangedEvent();
    }

    #endregion
  }
}

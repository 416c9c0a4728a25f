using System;
using System.ComponentModel;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using RoadGeneratorMessages = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  /// <summary>
  /// Represents the properties of a complex solid line
  /// </summary>
  [Serializable()]
  public class VMComplexSolidLineProperty : VMLineProperty
  {
    #region Fields

    /// <summary>
    /// Encapsulates the model element
    /// </summary>
    private torneTec.QuaraRia.RoadGenerator.Data.ComplexSolidLineProperty m_encapsulatedObject;

    #endregion

    #region Constructors

    /// <summary>
    /// Constructs a new property object
    /// </summary>
    /// <param name="complexSolidLineProperty">the model object</param>
    public VMComplexSolidLineProperty(torneTec.QuaraRia.RoadGenerator.Data.ComplexSolidLineProperty complexSolidLineProperty)
    {
      // The model must not be null, because it is dereferenced at once to subscribe. The
      // subscription keeps this wrapper reachable for as long as the model is.
      this.m_encapsulatedObject = complexSolidLineProperty;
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
    [HelpID(528482355)]
    [DependencyInvokeBinding("IsWidthAndLineColorEditable", true)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [RangeCheck(0,1000000)]
    public double Width
    {
      get 
      { 
        return this.m_encapsulatedObject.Width;
      }
      set 
      {
        this.m_encapsulatedObject.Width = value;
      }
    }

    /// <summary>
    /// Gets or sets the color of the line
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
        return this.m_encapsulatedObject.Type;
      }
    }

    /// <summary>
    /// Gets the width of the line
    /// </summary>
    public override double WidthOfLine
    {
      get
      {
        return this.m_encapsulatedObject.WidthOfLine;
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

    #region VMComplexSolidLineProperty Members

    /// <summary>
    /// Gets or sets the distance between the lines
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesLineDistanceDescription")]
    [LocalizedDisplayName("XGrid_LinesLineDistance")]
    [SortOrder(15)]
    [HelpID(528482353)]
    [DependencyInvokeBinding("IsLineDistanceRatioEditable", true)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    public double LineDistance
    {
      get
      {
        return this.m_encapsulatedObject.LineDistance;
      }
      set
      {
        // This value is enabled in the grid by IsLineDistanceRatioEditable, the binding named on
        // this property.
        this.m_encapsulatedObject.LineDistance = value;
      }
    }

    /// <summary>
    /// Gets a value determining if the LineDistance property is editable
    /// </summary>
    [Browsable(false)]
    public bool IsLineDistanceRatioEditable
    {
      get
      {
        return this.m_encapsulatedObject.IsLineDistanceRatioEditable;
      }
    }

    /// <summary>
    /// Gets or sets the gap between the lines
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesGapDescription")]
    [LocalizedDisplayName("XGrid_LinesGap")]
    [SortOrder(20)]
    [HelpID(528482351)]
    [ReadOnly(true)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    public double GapOfSecondLine
    {
      get
      {
        return this.m_encapsulatedObject.GapOfSecondLine;
      }
      set
      {
        // GapOfSecondLine is read-only in the grid but can still be written from code through this
        // setter.
        this.m_encapsulatedObject.GapOfSecondLine = value;
      }
    }

    /// <summary>
    /// Gets or sets the line distance ratio of the second complex line
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesLineDistanceRatioDescription")]
    [LocalizedDisplayName("XGrid_LinesLineDistanceRatio")]
    [SortOrder(30)]
    [HelpID(528482354)]
    public torneTec.QuaraRia.RoadGenerator.Data.LineDistanceRatio LineDistanceRatioOfSecondLine
    {
      get
      {
        return this.m_encapsulatedObject.LineDistanceRatioOfSecondLine;
      }
      set
      {
        this.m_encapsulatedObject.LineDistanceRatioOfSecondLine = value;
      }
    }

    /// <summary>
    /// Gets the length of the second line
    /// </summary>
    [LocalizedCategory("XGrid_LinesCategory")]
    [LocalizedDescription("XGrid_LinesLengthDescription")]
    [LocalizedDisplayName("XGrid_LinesLength")]
    [SortOrder(40)]
    [HelpID(528482352)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    public double LengthOfSecondLine
    {
      get
      {
        return this.m_encapsulatedObject.LengthOfSecondLine;
      }
      set
      {
        this.m_encapsulatedObject.LengthOfSecondLine = value;
      }
    }

    /// <summary>
    /// Gets a value determining if the additional outer line is editable
    /// </summary>
    [Browsable(false)]
    public bool IsAdditionalOuterLineEditable
    {
      get
      {
        return this.m_encapsulatedObject.IsAdditionalOuterLineEditable;
      }
    }

    /// <summary>
    /// Gets the properties object of the additional outer line
    /// </summary>
    [DependencyInvokeBinding("IsAdditionalOuterLineEditable", true)]
    public VMLineProperty AdditionalOuterLine
    {
      // Every read builds a fresh wrapper that subscribes to the model, so two reads never return
      // the same instance.
      get
      {
        // A null AdditionalOuterLine throws here. BrokenLine gets the broken-line wrapper, while
        // SolidLine and every other type get the simple wrapper.
        switch (this.m_encapsulatedObject.AdditionalOuterLine.Type)
        {
          case torneTec.QuaraRia.RoadGenerator.Data.LineTypes.BrokenLine:
            // If Type reports BrokenLine but the object is not a BrokenLineProperty, the as cast
            // yields null and the wrapper constructor throws.
            return new VMBrokenLineProperty(this.m_encapsulatedObject.AdditionalOuterLine as torneTec.QuaraRia.RoadGenerator.Data.BrokenLineProperty);
          case torneTec.QuaraRia.RoadGenerator.Data.LineTypes.SolidLine:
            return new VMSimpleLineProperty(this.m_encapsulatedObject.AdditionalOuterLine);
          default:
            return new VMSimpleLineProperty(this.m_encapsulatedObject.AdditionalOuterLine);
        }
      }
      set
      {
      }
    }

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

    /// <summary>
    /// Filter the properties
    /// </summary>
    /// <param name="OriginalPropertydescriptor">input PropertyDescriptor</param>
    protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
    {
      // A null descriptor is passed back unchanged rather than filtered.
      if (OriginalPropertydescriptor == null)
      {
        return OriginalPropertydescriptor;
      }
      // The three second-line properties are kept only when Type is ComplexSolidLine. For any
      // other type, returning null filters them out.
      if ((OriginalPropertydescriptor.Name.Equals("GapOfSecondLine"))
        || (OriginalPropertydescriptor.Name.Equals("LengthOfSecondLine"))
        || (OriginalPropertydescriptor.Name.Equals("LineDistanceRatioOfSecondLine")))
      {
        if (this.Type == torneTec.QuaraRia.RoadGenerator.Data.LineTypes.ComplexSolidLine) return OriginalPropertydescriptor;
        else return null;
      }
      // AdditionalOuterLine is always filtered out here, whatever IsAdditionalOuterLineEditable
      // reports.
      if (OriginalPropertydescriptor.Name.Equals("AdditionalOuterLine"))
      {
        return null;
      }
      // All remaining descriptors are returned as they are, without going through
      // base.FilterModify.
      return OriginalPropertydescriptor;
    }
    #endregion
  }
}

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using System;
  using System.ComponentModel;
  using System.Drawing;

  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.Visualization;
  using torneTec.Visualization.PropertyGrid;
  using ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
  using Enums = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using RoadGenerator.GUI.XGrid;

  /// <summary>
  /// This class represents the viewmodel for any of the SolidLine classes.
  /// It mediates between any of the SolidLine encapsulated objects and all it's viewmodels.
  /// Since there are several possibilities of casting the Solid Line this viewmodel may only return
  /// the call from the passed encapsulated object and not any derived class.
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(LinePropertyConverter))]
  public class VMSolidLine : VMPropertyReferenceContainer, IDisposable
  {
    /// <summary>
    /// The encapsulated solid line object
    /// </summary>
    private SolidLine encapsulatedObject;

    /// <summary>
    /// Initializes a new instance of the <see cref="VMSolidLine"/> class.
    /// </summary>
    /// <param name="encapsulatedObject">The solid line to encapsulate</param>
    public VMSolidLine(SolidLine encapsulatedObject)
      : base(encapsulatedObject)
    {
      this.encapsulatedObject = encapsulatedObject;
      // Both handlers are removed again in Dispose. The cast below assumes the model's
      // LineElementPosition is a LineElementPosition; any other type gives null from 'as', and
      // subscribing to it throws.
      this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
      (this.encapsulatedObject.LineElementPosition as LineElementPosition).PropertyChanged += this.LineElementPosition_PropertyChanged;

      // The view property LineColor is paired with the model member LineColorArgb because the
      // names differ. No other property of this class gets an extra mapping here.
      ExtendMapping("LineColor", "LineColorArgb", this.encapsulatedObject);
    }

    /// <summary>
    /// Gets the encapsulated object.
    /// </summary>
    internal SolidLine EncapsulatedObject
    {
      get
      {
        return this.encapsulatedObject;
      }
    }

    /// <summary>
    /// Gets or sets the color for this line property.
    /// </summary>
    [LocalizedDescription("XGrid_SolidLineLineColorDescription")]
    [LocalizedDisplayName("XGrid_SolidLineLineColor")]
    [AllowAliasSupport(true)]
    [SortOrder(80)]
    [AlphaChannelSupported()]
    [HelpID(528482714)]
    public virtual Color LineColor
    {
      // This is virtual so derived viewmodels can change how the color is read and written.
      get { return this.encapsulatedObject.LineColor; }
      set { this.encapsulatedObject.LineColor = value; }
    }

    /// <summary>
    /// Gets an object containing the relevant information to calculate the appropriate values for the other properties of the lines.
    /// </summary>
    [Browsable(false)]
    public LineElementPosition LineElementPosition
    {
      // This returns null when the model's position is not a LineElementPosition.
      get { return this.encapsulatedObject.LineElementPosition as LineElementPosition;}
    }

    /// <summary>
    /// Gets or sets the texture for the markings.
    /// </summary>
    [Browsable(false)]
    [LocalizedDescription("XGrid_SolidLineLineTextureDescription")]
    [LocalizedDisplayName("XGrid_SolidLineLineTexture")]
    [SortOrder(70)]
    [HelpID(528482715)]
    public Enums.LineTextureTypes LineTexture
    {
      get { return this.encapsulatedObject.LineTexture; }
      set { this.encapsulatedObject.LineTexture = value; }
    }

    /// <summary>
    /// Gets or sets the Offset of this solid line
    /// </summary>
    [LocalizedDescription("XGrid_SolidLineOffsetDescription")]
    [LocalizedDisplayName("XGrid_SolidLineOffset")]
    [SortOrder(100)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482716)]
    public double Offset
    {
      get { return this.encapsulatedObject.Offset; }
      set { this.encapsulatedObject.Offset = value; }
    }

    /// <summary>
    /// Gets the type of the solid lines.
    /// </summary>
    [Browsable(false)]
    public Enums.SingleLineTypes Type
    {
      get { return this.encapsulatedObject.Type; }
    }

    /// <summary>
    /// Gets or sets the width of the lines from start to start. 
    /// Meaning: A single line has a width of <paramref name="Width"/> / 2 on each side of the calculated line.
    /// </summary>
    [LocalizedDescription("XGrid_SolidLineWidthDescription")]
    [LocalizedDisplayName("XGrid_SolidLineWidth")]
    [SortOrder(90)]
    [StringFormat("{0:0.##}")]
    [Unit("m")]
    [HelpID(528482717)]
    public double Width
    {
      get { return this.encapsulatedObject.Width; }
      set { this.encapsulatedObject.Width = value; }
    }

    /// <summary>
    /// Releases all used resource of the current instance.
    /// </summary>
    public override void Dispose()
    {
      // Detaching both handlers stops the model's events from keeping this viewmodel reachable and
      // from calling it after disposal. The second detach runs only when the first did not throw.
      if (this.encapsulatedObject != null)
      {
        (this.encapsulatedObject.LineElementPosition as LineElementPosition).PropertyChanged -= LineElementPosition_PropertyChanged;
        this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
      }

      // The base is disposed only after the handlers are detached.
      base.Dispose();
    }

    /// <summary>
    /// called when a value was changed from outside the viewmodel
    /// </summary>
    /// <param name="sender">the sender of the notifier</param>
    /// <param name="e">event arguments</param>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Model property names are forwarded unchanged, so only model properties that share a name
      // with a property here update the matching grid row.
      this.FirePropertyChangedEvent(e.PropertyName);
    }


    /// <summary>
    /// called when a value was changed from outside the viewmodel
    /// </summary>
    /// <param name="sender">the sender of the notifier</param>
    /// <param name="e">event arguments</param>
    private void LineElementPosition_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Only changes raised by a LineElementPosition are forwarded, under the position's own
      // property name.
      if (sender is LineElementPosition)
        this.FirePropertyChangedEvent(e.PropertyName);
    }
  }
}

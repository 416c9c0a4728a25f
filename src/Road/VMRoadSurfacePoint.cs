namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using System.ComponentModel;
  using ScenarioManagement.ScenarioAccess.Data.Road;
  using Visualization;
  using XGrid;

  /// <summary>
  /// Represents the start point of a road surface.
  /// </summary>
  [System.Serializable]
  [TypeConverter(typeof(SurfacePointConverter))]
  public class VMRoadSurfacePoint : GUI.RoadNetwork.VMSurfacePoint
  {
    /// <summary>
    /// Encapsulated Point instance.
    /// </summary>
    private Point encapsulatedObject;

    /// <summary>
    /// Initializes a new instance of the VMRoadSurfacePoint class.
    /// </summary>
    /// <param name="point">Encapsulated Point instance</param>
    public VMRoadSurfacePoint(Point point) : base(point)
    {
      // The same Point is kept here as well as in the base, so X and Y can read and write it
      // without going through the base class.
      this.encapsulatedObject = point;
      // The relay below is this view model's only source of change notifications for X and Y, so
      // the subscription has to stay for the whole lifetime of the instance.
      this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
    }

    #region IPropertyGridItem properties

    /// <summary>
    /// Gets or sets the angle around the Z-axis of this start point.
    /// </summary>
    [Browsable(false)]
    public override double AngleZ { get; set; }
    #endregion

    #region IVMInterchangePoint properties

    /// <summary>
    /// Gets or sets the X coordinate of the road surface.
    /// </summary>
    [LocalizedDisplayName("XGrid_SurfacePointX")]
    [HelpID(528482570)]

    public override double X 
    {
      get
      {
        return this.encapsulatedObject.X;
      }

      set
      {
        // The new value goes straight to the Point, and the grid learns of it through the Point's
        // own PropertyChanged, relayed below.
        this.encapsulatedObject.X = value;
      }
    }

    /// <summary>
    /// Gets or sets the Y coordinate of the road surface.
    /// </summary>
    [LocalizedDisplayName("XGrid_SurfacePointY")]
    [HelpID(528482571)]
    public override double Y 
    {
      get
      {
        return this.encapsulatedObject.Y;
      }

      set
      {
        this.encapsulatedObject.Y = value;
      }
    }
    #endregion

    /// <summary>
    /// Gets the encapsulated road element.
    /// </summary>
    internal override Point EncapsulatedObject
    {
      get
      {
        return this.encapsulatedObject;
      }
    }
    #region IVMInterchangePoint methods

    /// <summary>
    /// Dispose encapsulated object.
    /// </summary>
    public override void Dispose()
    {
      // The check lets Dispose run even when no Point is held.
      if (this.encapsulatedObject != null)
      {
        // Unsubscribe before the base releases its state, so the Point no longer holds a reference
        // to this instance or calls into it after disposal.
        this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
      }

      base.Dispose();
    }
    #endregion

    /// <summary>
    /// Handles changes of the encapsulated Point instance.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event arguments</param>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The Point's property name is passed on unchanged, so the Point's names must match the
      // names this view model exposes.
      this.FirePropertyChangedEvent(e.PropertyName);
      // A second, general notification follows each property change.
      this.FireObjectChangedEvent();
    }
  }
}

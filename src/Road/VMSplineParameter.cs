namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using System;
  using System.ComponentModel;

  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using torneTec.Visualization.PropertyGrid;

  /// <summary>
  /// This class represents the viewmodel for the parameter spline class.
  /// It mediates between a scenario spline parameter and all properties for this object.
  /// </summary>
  [Serializable]
  [TypeConverter(typeof(SplineParameterConverter))]
  public class VMSplineParameter : VMPropertyReferenceContainer
  {
    /// <summary>
    /// The encapsulated spline
    /// </summary>
    private Spline encapsulatedObject;

    /// <summary>
    /// Initializes a new instance of the <see cref="VMSplineParameter"/> class for the parameter a,b,c,d.
    /// Depending on the bool flag either X or Y values can be edited.
    /// </summary>
    /// <param name="spline">The spline object that should be used.</param>
    /// <param name="useX">A flag indicating whether the viewmodel references the X or the Y values of the spline (for a,b,c,d in each case).</param>
    public VMSplineParameter(Spline spline, bool useX)
      : base(spline)
    {
      this.encapsulatedObject = spline;
      this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
      // UseX must be set before the axis is chosen below. It is assigned only here, so one
      // instance edits a single axis for its whole lifetime.
      this.UseX = useX;

      string axis = this.UseX ? "X" : "Y";

      // Each coefficient property is tied to the chosen axis member of its point. For example,
      // useX = false ties "b" to the Y of B.
      this.ExtendMapping("a", axis, this.EncapsulatedObject.A);
      this.ExtendMapping("b", axis, this.EncapsulatedObject.B);
      this.ExtendMapping("c", axis, this.EncapsulatedObject.C);
      this.ExtendMapping("d", axis, this.EncapsulatedObject.D);
    }

    /// <summary>
    /// Gets encapsulatedObject.
    /// </summary>
    internal Spline EncapsulatedObject
    {
      get { return this.encapsulatedObject; }
    }

    /// <summary>
    /// Gets or sets the value of the parameter 'a'
    /// </summary>
    [SortOrder(40)]
    [StringFormat("{0:0.##}")]
    [ReadOnly(true)]
    public double a
    {
      // ReadOnly(true) keeps the grid from editing 'a'. Code can still write it through the
      // setter.
      get { return this.Get(this.EncapsulatedObject.A); }
      set { this.Set(this.EncapsulatedObject.A, value); }
    }

    /// <summary>
    /// Gets or sets the value of the parameter 'b'
    /// </summary>
    [SortOrder(30)]
    [StringFormat("{0:0.##}")]
    public double b
    {
      // The sort orders 10 to 40 make the grid list d, c, b, a.
      get { return this.Get(this.EncapsulatedObject.B); }
      set { this.Set(this.EncapsulatedObject.B, value); }
    }
    
    /// <summary>
    /// Gets or sets the value of the parameter 'c'
    /// </summary>
    [SortOrder(20)]
    [StringFormat("{0:0.##}")]
    public double c
    {
      get { return this.Get(this.EncapsulatedObject.C); }
      set { this.Set(this.EncapsulatedObject.C, value); }
    }
    
    /// <summary>
    /// Gets or sets the value of the parameter 'd'
    /// </summary>
    [SortOrder(10)]
    [StringFormat("{0:0.##}")]
    public double d
    {
      get { return this.Get(this.EncapsulatedObject.D); }
      set { this.Set(this.EncapsulatedObject.D, value); }
    }
    private bool UseX
    {
      get;
      set;
    }

    /// <summary>
    /// Releases all used resource of the current instance.
    /// </summary>
    public override void Dispose()
    {
      if (this.encapsulatedObject != null)
      {
        this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
      }

      base.Dispose();
    }

    /// <summary>
    /// called when a value was changed from outside the viewmodel
    /// </summary>
    /// <param name="sender">the sender of the notifier</param>
    /// <param name="e">event arguments</param>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Unlike VMSolidLine, a model change here also raises the object-changed event, right after
      // the property event.
      this.FirePropertyChangedEvent(e.PropertyName);
      this.FireObjectChangedEvent();
    }

    /// <summary>
    /// Gets the axis determined by the boolean flag <see cref="UseX"/>.
    /// </summary>
    /// <param name="p">The point.</param>
    /// <returns>The determined axis.</returns>
    private double Get(IPoint p)
    {
      // Get and Set read UseX on every call, so the same property names always resolve to this
      // instance's one axis.
      if (this.UseX)
      {
        return p.X;
      }
      else
      {
        return p.Y;
      }
    }

    /// <summary>
    /// Sets the axis determined by the boolean flag <see cref="UseX"/>.
    /// </summary>
    /// <param name="p">The point.</param>
    /// <param name="value">The new value.</param>
    private void Set(IPoint p, double value)
    {
      if (this.UseX)
      {
        p.X = value;
      }
      else
      {
        p.Y = value;
      }
    }
  }
}

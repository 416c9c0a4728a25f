namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using System;
  using System.ComponentModel;

  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using torneTec.Visualization;
  using torneTec.Visualization.PropertyGrid;
  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using Interfaces = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using SegmentTypes = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.SegmentTypes;

  /// <summary>
  /// This class represents the viewmodel for a scenario spline segment.
  /// It mediates between a scenario spline object and all it's properties.
  /// </summary>
  [Serializable]
  public class VMSpline : VMSegment, IDisposable
  {
    /// <summary>
    /// The encapsulated spline
    /// </summary>
    private Spline encapsulatedObject;

    /// <summary>
    /// The absolute end vector of the spline.
    /// </summary>
    private readonly VMSplineVector absoluteEndVector;

    /// <summary>
    /// The relative end vector of the spline.
    /// </summary>
    private readonly VMSplineVector relativeEndVector;

    /// <summary>
    /// The viewmodel for the spline parameter.
    /// </summary>
    private readonly VMSplineParameter splineParameterX;
    
    /// <summary>
    /// The viewmodel for the spline parameter.
    /// </summary>
    private readonly VMSplineParameter splineParameterY;

    /// <summary>
    /// A flag indicating whether the advanced settings for the spline shall be shown in the PropertyGrid.
    /// </summary>
    private bool advancedSettings;

    /// <summary>
    /// Initializes a new instance of the <see cref="VMSpline"/> class.
    /// </summary>
    /// <param name="spline">The spline object that should be used.</param>
    public VMSpline(Spline spline)
      : base(spline)
    {
      // Kept typed as Spline so spline-only members can be read without casting. The handler
      // attached next is detached again in Dispose.
      this.encapsulatedObject = spline;
      this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
      // Both end vectors wrap the spline's own vector objects, so edits in the grid change the
      // spline itself.
      this.absoluteEndVector = new VMSplineVector(this.encapsulatedObject.AbsoluteEndVector as SplineVector, true);
      this.relativeEndVector = new VMSplineVector(this.encapsulatedObject.RelativeEndVector as SplineVector, true);
      // Both parameter view models wrap the same spline. The flag selects which one becomes x
      // (true) and which becomes y (false).
      this.splineParameterX = new VMSplineParameter(spline, true);
      this.splineParameterY = new VMSplineParameter(spline, false);
      // All four child view models report through one handler, so their property names are raised
      // again on this view model and the grid refreshes.
      this.absoluteEndVector.PropertyChanged += this.SplineVector_PropertyChanged;
      this.relativeEndVector.PropertyChanged += this.SplineVector_PropertyChanged;
      this.splineParameterX.PropertyChanged += this.SplineVector_PropertyChanged;
      this.splineParameterY.PropertyChanged += this.SplineVector_PropertyChanged;
      // Starts off and is then switched on only if the stored option says so. Reading the option
      // here never writes it back.
      this.advancedSettings = false;
      this.ReadSettings();
    }

    /// <summary>
    /// Gets the absolute end vector.
    /// </summary>
    [LocalizedCategory("XGrid_Category_Segment")]
    [LocalizedDescription("XGrid_SegmentAbsoluteEndVectorDescription")]
    [LocalizedDisplayName("XGrid_SegmentAbsoluteEndVector")]
    [SortOrder(20)]
    [HelpID(528482327)]
    public VMSplineVector AbsoluteEndVector
    {
      // The setter ignores any assignment. Edits go through the returned VMSplineVector instance
      // instead.
      get { return this.absoluteEndVector; }
      set
      {
        // nothing 'should be done'
      }
    }

    /// <summary>
    /// Gets the encapsulated segment object.
    /// </summary>
    internal override Segment EncapsulatedObject
    {
      get { return this.encapsulatedObject; }
    }

    /// <summary>
    /// Gets the index of this segment in the <see cref="SegmentHandler"/>.
    /// </summary>
    public override int Index
    {
      get { return this.encapsulatedObject.Index; }
    }

    /// <summary>
    /// Gets the absolute length.
    /// </summary>
    [ReadOnly(true)]
    public override double Length
    {
      // Length is read from the spline and cannot be set here, unlike VMStraight.Length.
      get { return this.encapsulatedObject.Length; }
      set
      {
        // nothing 'should be done'
      }
    }

    /// <summary>
    /// Gets or sets the optional name of segment
    /// </summary>
    public override string Name
    {
      get { return this.encapsulatedObject.Name; }
      set { this.encapsulatedObject.Name = value; }
    }

    /// <summary>
    /// Gets the relative end vector.
    /// </summary>
    [LocalizedCategory("XGrid_Category_Segment")]
    [LocalizedDescription("XGrid_SegmentRelativeEndVectorDescription")]
    [LocalizedDisplayName("XGrid_SegmentRelativeEndVector")]
    [SortOrder(25)]
    [HelpID(528482328)]
    public VMSplineVector RelativeEndVector
    {
      get { return this.relativeEndVector; }
      set
      {
        // nothing 'should be done'
      }
    }
    
    /// <summary>
    /// Gets or sets the kind of spline calculation used ('Parameter based polynom' or respectively 'linear').
    /// </summary>
    [LocalizedCategory("XGrid_AdvancedSplineSettingsCategory", -1)]
    [LocalizedDisplayName("XGrid_TypeOfSplineCalculation")]
    [DependencyInvokeBinding("AdvancedSettings", true)]
    [SortOrder(30)]
    [HelpID(528482730)]
    public Interfaces.SplineTypes TypeOfSplineCalculation
    {
      get { return this.encapsulatedObject.TypeOfSplineCalculation; }
      set { this.encapsulatedObject.TypeOfSplineCalculation = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the advanced settings for the spline shall be shown in the PropertyGrid.
    /// </summary>
    [LocalizedCategory("XGrid_AdvancedSplineSettingsCategory", -1)]
    [LocalizedDisplayName("XGrid_SplineAdvancedSettings")]
    [SortOrder(40)]
    [HelpID(528482731)]
    public bool AdvancedSettings
    {
      get
      {
        return this.advancedSettings;
      }

      set
      {
        // The option is written only when the value actually changes. Other existing VMSpline
        // instances keep the value they read when they were constructed.
        if (this.AdvancedSettings != value)
        {
          this.advancedSettings = value;
          this.WriteSettings();
        }
      }
    }

    /// <summary>
    /// Gets the parameter for a spline calculation.
    /// </summary>
    [LocalizedCategory("XGrid_AdvancedSplineSettingsCategory", -1)]
    [SortOrder(20)]
    [DependencyInvokeBinding("AreParameterEnabled", true)]
    [HelpID(528482732)]
    public VMSplineParameter x
    {
      get { return this.splineParameterX; }
      set
      {
        // nothing 'should be done'
      }
    }

    /// <summary>
    /// Gets the parameter for a spline calculation.
    /// </summary>
    [LocalizedCategory("XGrid_AdvancedSplineSettingsCategory", -1)]
    [SortOrder(10)]
    [DependencyInvokeBinding("AreParameterEnabled", true)]
    [HelpID(528482733)]
    public VMSplineParameter y
    {
      get { return this.splineParameterY; }
      set
      {
        // nothing 'should be done'
      }
    }

    /// <summary>
    /// Gets the s-position of the segment in the road.
    /// </summary>
    public override double S
    {
      get { return this.encapsulatedObject.S; }
    }

    /// <summary>
    /// Gets or sets the type of segment (is always <see cref="SegmentTypes.Spline"/>).
    /// </summary>
    public override SegmentTypes Type
    {
      // Always Spline, and assignment is ignored, so this view model can never change the segment
      // type.
      get { return SegmentTypes.Spline; }
      set
      {
        // nothing should be done, since we re always only be able to get 'Splines' from this class.
      }
    }

    /// <summary>
    /// Gets the type of the segment for the XGrid.
    /// </summary>
    public override SegmentTypes TypeForXGrid
    {
      get { return SegmentTypes.Spline; }
    }

    /// <summary>
    /// Gets a value indicating whether the advanced settings for the Spline shall be shown in the PropertyGrid.
    /// </summary>
    [Browsable(false)]
    public bool AreParameterEnabled
    {
      get
      {
        // The x and y parameters are enabled only when both conditions hold. A linear calculation
        // keeps them disabled even with advanced settings on.
        return this.AdvancedSettings && 
          this.TypeOfSplineCalculation == Interfaces.SplineTypes.ParameterBasedPolynom;
      }
    }

    /// <summary>
    /// Creates a new instance
    /// </summary>
    /// <returns>the new instance</returns>
    public static VMSpline Create()
    {
      // The new spline gets the relative end vector (100, 50, 45) instead of a default-constructed
      // one.
      return new VMSpline(new Spline() { RelativeEndVector = new SplineVector(100, 50, 45) });
    }

    /// <summary>
    /// This function can modify the originalPropertyDescriptor and return the modified one.
    /// </summary>
    /// <param name="originalPropertydescriptor">Any bound property descriptor of the viewmodel</param>
    /// <returns>the modified property descriptor or null. If null is returned the property is not 
    /// exposed for UI databinding.</returns>
    protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
    {
      // Returning null hides "End" from the grid. The end is edited through AbsoluteEndVector and
      // RelativeEndVector instead.
      if (originalPropertydescriptor.Name.Equals("End"))
      {
        return null;
      }

      return base.FilterModify(originalPropertydescriptor);
    }

    /// <summary>
    /// Releases all used resource of the current instance.
    /// </summary>
    public override void Dispose()
    {
      if (this.absoluteEndVector != null)
      {
        // Each child is detached before it is disposed, so nothing it raises while disposing is
        // forwarded any more.
        this.absoluteEndVector.PropertyChanged -= this.SplineVector_PropertyChanged;
        this.absoluteEndVector.Dispose();
      }

      if (this.relativeEndVector != null)
      {
        this.relativeEndVector.PropertyChanged -= this.SplineVector_PropertyChanged;
        this.relativeEndVector.Dispose();
      }

      if (this.splineParameterX != null)
      {
        this.splineParameterX.PropertyChanged -= this.SplineVector_PropertyChanged;
        this.splineParameterX.Dispose();
      }

      if (this.splineParameterY != null)
      {
        this.splineParameterY.PropertyChanged -= this.SplineVector_PropertyChanged;
        this.splineParameterY.Dispose();
      }

      if (this.encapsulatedObject != null)
      {
        // Only the subscription is removed. The spline itself is not disposed here.
        this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
      }

      // Runs last, after all handlers of this class are detached.
      base.Dispose();
    }

    /// <summary>
    /// called when a value was changed from outside the viewmodel
    /// </summary>
    /// <param name="sender">the sender of the notifier</param>
    /// <param name="e">event arguments</param>
    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      this.FirePropertyChangedEvent(e.PropertyName);
    }

    /// <summary>
    /// called when a value was changed from outside the viewmodel
    /// </summary>
    /// <param name="sender">the sender of the notifier</param>
    /// <param name="e">event arguments</param>
    private void SplineVector_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      this.FirePropertyChangedEvent(e.PropertyName);
    }

    /// <summary>
    /// Will read the settings regarding the SplineParameter.
    /// </summary>
    private void ReadSettings()
    {
      try
      {
        var TempSettings = ServiceProviderAdapter.EnvironmentAccessor.ReadSettings;
        // Any nonzero stored value turns the advanced settings on. 0 leaves them off.
        int TempUseAdvancedSplineSettings = TempSettings.ReadInt32("RoadGenerator\\Options", "UseAdvancedSplineSettings", 0);
        if (TempUseAdvancedSplineSettings != 0)
        {
          this.advancedSettings = true;
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// Will write the settings regarding the SplineParameter.
    /// </summary>
    private void WriteSettings()
    {
      try
      {
        // Failures are swallowed, so the flag still changes for this instance even when it cannot
        // be stored.
        var TempSettings = ServiceProviderAdapter.EnvironmentAccessor.WriteSettings;
        TempSettings.WriteInt32("RoadGenerator\\Options", "UseAdvancedSplineSettings", this.AdvancedSettings ? 1 : 0);
      }
      catch
      {
      }
    }
  }
}

using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using HelpIDAttribute = global::torneTec.Visualization.HelpIDAttribute;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
   /// <summary>
   /// Viewmodel representation of height data information.
   /// </summary>
   [Serializable]
   public class VMHeightPoint : VMPropertyReferenceContainer
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="VMHeightPoint"/> class.
      /// </summary>
      /// <param name="encapsulatedObject">Height data object to be wrapped.</param>
      public VMHeightPoint(Height encapsulatedObject)
         : base(encapsulatedObject)
      {
         // Set encapsulated object
         this.EncapsulatedObject = encapsulatedObject;
         // Data-object changes reach the view only through this subscription. It is undone in
         // Dispose so the Height object does not keep this view model alive.
         this.EncapsulatedObject.PropertyChanged += this.HeightPropertyChanged;
      }

      #region Properties

      /// <summary>
      /// Gets or sets the series point that is connected with this view model.
      /// </summary>
      [Browsable(false)]
      public object ConnectedSeriesPoint
      {
         // This view model never reads or interprets the value. It only holds it so a chart point
         // and this height entry can be matched.
         get;
         set;
      }

      /// <summary>
      /// Gets the encapsulated object.
      /// </summary>
      internal Height EncapsulatedObject
      {
         get;
         private set;
      }

      /// <summary>
      /// Gets or sets the height of the road.
      /// </summary>
      [LocalizedCategory("XGrid_HeightCategory")]
      [LocalizedDescription("XGrid_HeightHDescription")]
      [LocalizedDisplayName("XGrid_HeightH")]
      [SortOrder(60), StringFormatAttribute("{0:0.##}")]
      [Unit("m")]
      [HelpID(0x1F800064)]
      public double H
      {
         get
         {
            // There is no local copy, so the grid always shows the data object's current value.
            return this.EncapsulatedObject.H;
         }

         set
         {
            // No change event is raised here. Height raises it, and HeightPropertyChanged relays
            // it.
            this.EncapsulatedObject.H = value;
         }
      }

      /// <summary>
      /// Gets or sets the position on the center line this height information corresponds to.
      /// </summary>
      [LocalizedCategory("XGrid_HeightCategory")]
      [LocalizedDescription("XGrid_HeightSDescription")]
      [LocalizedDisplayName("XGrid_HeightS")]
      [SortOrder(70), StringFormatAttribute("{0:0.##}")]
      [Unit("m")]
      [HelpID(0x1F800065)]
      public double S
      {
         get
         {
            return this.EncapsulatedObject.S;
         }

         set
         {
            this.EncapsulatedObject.S = value;
         }
      }

      /// <summary>
      /// Gets or sets the slope angle for the height.
      /// </summary>
      [DependencyInvokeBinding("SlopePropertyActive", true)]
      [LocalizedCategory("XGrid_HeightCategory")]
      [LocalizedDescription("XGrid_HeightSlopeAngleDescription")]
      [LocalizedDisplayName("XGrid_HeightSlopeAngle")]
      [RangeCheck(-90.0, 90.0)]
      [SortOrder(40), StringFormatAttribute("{0:0.##}")]
      [Unit("°")]
      [HelpID(0x1F800066)]
      public double SlopeAngle
      {
         get
         {
            return this.EncapsulatedObject.SlopeAngle;
         }

         set
         {
            // The -90..90 RangeCheck is enforced by the property grid attribute. This setter
            // passes any value through unchanged.
            this.EncapsulatedObject.SlopeAngle = value;
         }
      }

      /// <summary>
      /// Gets or sets the slope gradient for the height.
      /// </summary>
      [DependencyInvokeBinding("SlopePropertyActive", true)]
      [LocalizedCategory("XGrid_HeightCategory")]
      [LocalizedDescription("XGrid_HeightSlopeGradientDescription")]
      [LocalizedDisplayName("XGrid_HeightSlopeGradient")]
      [SortOrder(30), StringFormatAttribute("{0:0.##}")]
      [Unit("%")]
      [HelpID(0x1F800067)]
      public double SlopeGradient
      {
         get
         {
            return this.EncapsulatedObject.SlopeGradient;
         }

         set
         {
            this.EncapsulatedObject.SlopeGradient = value;
         }
      }

      /// <summary>
      /// Gets a value indicating, if SlopeAngle and SlopeGradient properties are enabled.
      /// </summary>
      [Browsable(false)]
      public bool SlopePropertyActive
      {
         // The DependencyInvokeBinding on SlopeAngle and SlopeGradient reads this by name, so
         // renaming it breaks enabling those fields.
         get { return this.EncapsulatedObject.SlopePropertyActive; }
      }

      /// <summary>
      /// Gets or sets the desired transition length sectional to this height point.
      /// </summary>
      [LocalizedCategory("XGrid_HeightCategory")]
      [LocalizedDescription("XGrid_HeightTransitionLengthDescription")]
      [LocalizedDisplayName("XGrid_HeightTransitionLength")]
      [RangeCheck(-1000000.0, 1000000.0)]
      [SortOrder(50), StringFormatAttribute("{0:0.##}")]
      [Unit("m")]
      [HelpID(0x1F800068)]
      public double TransitionLength
      {
         get
         {
            return this.EncapsulatedObject.TransitionLength;
         }

         set
         {
            this.EncapsulatedObject.TransitionLength = value;
         }
      }

      /// <summary>
      /// Gets the actual transition length sectional to this height point.
      /// This is equal to TransitionLength unless it intersects other TransitionLengths or TransitionLengths goes out of bounds.
      /// </summary>
      [LocalizedCategory("XGrid_HeightCategory")]
      [LocalizedDescription("XGrid_HeightActualTransitionLengthDescription")]
      [LocalizedDisplayName("XGrid_HeightActualTransitionLength")]
      [SortOrder(40), StringFormatAttribute("{0:0.##}")]
      [Unit("m")]
      [HelpID(0x1F800149)]
      public double ActualTransitionLength
      {
         get
         {
            // Height computes this value, so it has no setter. It differs from TransitionLength
            // when neighbouring transitions overlap or the length runs out of bounds.
            return this.EncapsulatedObject.ActualTransitionLength;
         }
      }

      #endregion // Properties

      #region Public Methods

      /// <summary>
      /// Creates a new Instance of VMHeightPoint.
      /// </summary>
      /// <returns>The created view model.</returns>
      public static VMHeightPoint Create()
      {
         // The new point starts with whatever defaults Height's parameterless constructor gives.
         Height height = new Height();
         return new VMHeightPoint(height);
      }

      #endregion // Public Methods

      #region IDisposable

      /// <inheritdoc/>
      public override void Dispose()
      {
         // Unsubscribing must happen before base.Dispose so no event reaches a disposed view
         // model.
         if (this.EncapsulatedObject != null)
         {
            this.EncapsulatedObject.PropertyChanged -= this.HeightPropertyChanged;
         }

         base.Dispose();
      }

      #endregion // IDisposable

      #region Private Methods

      /// <summary>
      /// Road height property delegate to link PropertyChanged event of data object wrapped in this VM.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
      /// <remarks>
      /// Connection between data- and viewmodel.
      /// </remarks>
      private void HeightPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // The data property name is forwarded unchanged. This works only while the view model
         // property names match Height's (H, S, SlopeAngle, ...).
         this.FirePropertyChangedEvent(e.PropertyName);
      }

      #endregion
   }
}

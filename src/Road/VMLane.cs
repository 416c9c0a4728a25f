using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using System;
using System.ComponentModel;
using System.Linq;
using HelpIDAttribute = global::torneTec.Visualization.HelpIDAttribute;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
   /// <summary>
   /// A viewmodel for a lane.
   /// </summary>
   [Serializable]
   [TableCellDefaultWidth(10)]
   public class VMLane : VMBasicLane
   {
      /// <summary>
      /// Kept as Lane, not BasicLane, so the Lane-only members are reachable without casts.
      /// </summary>
      private Lane encapsulatedObject;

      private VMLineProperty outerLine;

      private VMV2XLaneProperties v2XLaneProperties;

      /// <summary>
      /// Initializes a new instance of the <see cref="VMLane"/> class.
      /// </summary>
      /// <param name="lane">The lane data object.</param>
      public VMLane(Lane lane)
         : base(lane)
      {
         this.encapsulatedObject = lane;
         // This subscription must exist before SetOuterLine so later OuterLineType changes rebuild
         // the line wrapper. Dispose removes it.
         this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
         // Created once here and disposed in Dispose, so it is never null afterwards.
         this.v2XLaneProperties = new VMV2XLaneProperties(this.encapsulatedObject.V2XLaneProperties);
         this.SetOuterLine();
      }

      #region Properties

      /// <inheritdoc/>
      public override BasicLane EncapsulatedObject
      {
         get
         {
            return this.encapsulatedObject;
         }
      }

      /// <summary>
      /// Gets the V2XLane properties.
      /// </summary>
      public override VMV2XLaneProperties V2XLaneProperties
      {
         get
         {
            return this.v2XLaneProperties;
         }
      }

      /// <inheritdoc/>
      public override bool IsPreferredDirect
      {
         get
         {
            return this.encapsulatedObject.IsPreferredDirect;
         }

         set
         {
            this.encapsulatedObject.IsPreferredDirect = value;
         }
      }

      /// <inheritdoc/>
      public override bool IsPreferredOncoming
      {
         get
         {
            return this.encapsulatedObject.IsPreferredOncoming;
         }

         set
         {
            this.encapsulatedObject.IsPreferredOncoming = value;
         }
      }

      /// <inheritdoc/>
      public override bool IsDrivable
      {
         get
         {
            return this.encapsulatedObject.IsDrivable;
         }

         set
         {
            this.encapsulatedObject.IsDrivable = value;
         }
      }

      /// <inheritdoc/>
      public override int LaneIndex
      {
         get
         {
            return this.encapsulatedObject.LaneIndex;
         }

         set
         {
            this.encapsulatedObject.LaneIndex = value;
         }
      }

      /// <summary>
      /// Gets or sets the outer line.
      /// </summary>
      /// <value>
      /// The outer line.
      /// </value>
      [LocalizedCategory("XGrid_LinesCategory")]
      [LocalizedDescription("XGrid_LinesOuterLineDescription")]
      [LocalizedDisplayName("XGrid_LinesOuterLine")]
      [ReadOnly(true)]
      [SortOrder(35), TableCellDefaultWidth(250)]
      [Expanded(true)]
      [HelpID(0x1F800004)]
      public VMLineProperty OuterLine
      {
         get
         {
            return this.outerLine;
         }

         set
         {
            // The data object may refuse or replace the assigned line. The wrapper is swapped only
            // when the data object really holds value's line, so OuterLine and the data stay in
            // step.
            this.encapsulatedObject.OuterLine = value.EncapsulatedObject;
            if (this.encapsulatedObject.OuterLine == value.EncapsulatedObject)
            {
               // The previous wrapper is owned by this view model and is disposed before it is
               // replaced.
               if (this.outerLine != null)
               {
                  this.outerLine.Dispose();
               }

               this.outerLine = value;
            }
         }
      }

      /// <summary>
      /// Gets or sets the type of the outer line.
      /// </summary>
      /// <value>
      /// The type of the outer line.
      /// </value>
      [Browsable(false)]
      [LocalizedCategory("XGrid_LinesCategory")]
      [LocalizedDescription("XGrid_LinesOuterLineTypeDescription")]
      [LocalizedDisplayName("XGrid_LinesOuterLineType")]
      [SortOrder(45), TableCellDefaultWidth(100)]
      [HelpID(0x1F800005)]
      public LineTypes OuterLineType
      {
         get
         {
            return this.encapsulatedObject.OuterLineType;
         }

         set
         {
            this.encapsulatedObject.OuterLineType = value;
         }
      }

      /// <inheritdoc/>
      public override double Width
      {
         get
         {
            return this.encapsulatedObject.Width;
         }

         set
         {
            this.encapsulatedObject.Width = value;
         }
      }

      /// <inheritdoc/>
      public override DrivingDirectionTypes DrivingDirection
      {
         get
         {
            return this.encapsulatedObject.DrivingDirection;
         }

         set
         {
            this.encapsulatedObject.DrivingDirection = value;
         }
      }

      #endregion

      /// <summary>
      /// Creates a view model lane.
      /// </summary>
      /// <param name="source">The source data from a view model element (lane or centerlane).</param>
      /// <param name="laneIndex">Information if this lane is a left (index > 0) or right (index less or equal 0) lane.</param>
      /// <returns>The created view model for a new lane.</returns>
      public static VMLane Create(VMBasicLane source = null, int laneIndex = 0)
      {
         Lane lane = new Lane();
         // A centre lane has a left and a right line. The sign of laneIndex picks the one the new
         // lane inherits: 1 takes LeftLine/LeftLineType, while 0 or -1 takes
         // RightLine/RightLineType.
         if (source is VMCenterLane)
         {
            lane.CopyFrom(source.EncapsulatedObject);
            lane.OuterLineType = laneIndex > 0 ? (source as VMCenterLane).LeftLineType : (source as VMCenterLane).RightLineType;
            // The line content is copied into the new lane's own OuterLine, not shared, so later
            // edits do not affect the centre lane.
            lane.OuterLine.CopyFrom(laneIndex > 0 ? (source as VMCenterLane).LeftLine.EncapsulatedObject : (source as VMCenterLane).RightLine.EncapsulatedObject);
         } 
         else if (source is VMLane) 
         {
            // For a null source or any other type, the lane keeps Lane's defaults.
            lane.CopyFrom(source.EncapsulatedObject);
         }

         return new VMLane(lane);
      }

      #region IDisposable Support

      /// <inheritdoc/>
      public override void Dispose()
      {
         // Owned wrappers are disposed first, then the data subscription is removed, and
         // base.Dispose runs last.
         if (this.outerLine != null)
         {
            this.outerLine.Dispose();
         }

         if (this.encapsulatedObject != null)
         {
            this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
         }

         this.v2XLaneProperties.Dispose();

         base.Dispose();
      }

      #endregion

      #region Private methods

      /// <summary>
      /// Delegate to link PropertyChanged event of data object wrapped in this VM with this VM.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
      /// <remarks>
      /// Connection between data- and viewmodel.
      /// </remarks>
      private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         this.FirePropertyChangedEvent(e.PropertyName);
         // A type change rebuilds the line wrapper so it reflects the data object's current
         // OuterLine. The object-changed event then refreshes dependent views.
         if (e.PropertyName.Equals("OuterLineType"))
         {
            this.SetOuterLine();
            this.FireObjectChangedEvent(); // Update View-Model
         }

         // The data object reports one combined "IsPrefered" change. It maps to two view model
         // properties, so both are announced.
         if (e.PropertyName.Equals("IsPrefered"))
         {
            this.FirePropertyChangedEvent("IsPreferredDirect");
            this.FirePropertyChangedEvent("IsPreferredOncoming");
         }

         // A direction change affects how the whole lane is shown, so an object-level refresh is
         // raised instead of a single property.
         if (e.PropertyName.Equals("DrivingDirection"))
         {
            this.FireObjectChangedEvent();
         }
      }

      /// <summary>
      /// The old wrapper is disposed before the new one is created so its resources are released.
      /// "as" yields null if OuterLine is not a LineProperty.
      /// </summary>
      private void SetOuterLine()
      {
         // Disposing Vm Line:
         this.outerLine?.Dispose();

         // Creating Vm Line:
         this.outerLine = new VMLineProperty(this.encapsulatedObject.OuterLine as LineProperty);
      }

      #endregion
   }
}

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
   /// <summary>
   /// Viewmodel representation of the lateral slope points of a road.
   /// </summary>
   [Serializable]
   public class VMLateralSlopeHandler : VMBase
   {
      #region Fields

      /// <summary>
      /// The encapsulated lateral slopes of the road.
      /// </summary>
      private readonly LateralSlopeHandler encapsulatedObject;

      #endregion // Fields

      #region Constructors

      /// <summary>
      /// Initializes a new instance of the <see cref="VMLateralSlopeHandler"/> class.
      /// </summary>
      /// <param name="lateralSlopes">The lateral slopes of the road to be wrapped.</param>
      public VMLateralSlopeHandler(LateralSlopeHandler lateralSlopes)
      {
         this.encapsulatedObject = lateralSlopes;
         this.LateralSlopePoints = new ObservableCollection<VMLateralSlopePoint>();

         // Built in handler order so the indices in later events address both lists alike.
         foreach (LateralSlope lateralSlope in lateralSlopes)
         {
            this.LateralSlopePoints.Add(new VMLateralSlopePoint(lateralSlope));
         }

         this.encapsulatedObject.CollectionChanged += this.EncapsulatedObject_CollectionChanged;
      }

      #endregion // Constructors

      #region Properties

      /// <summary>
      /// Gets the lateral slope points of the road.
      /// </summary>
      public ObservableCollection<VMLateralSlopePoint> LateralSlopePoints { get; }

      #endregion // Properties

      #region Public Methods

      /// <summary>
      /// Returns the corresponding viewmodel for a given data object.
      /// </summary>
      /// <param name="pEncapsulatedObject">Data object.</param>
      /// <returns>The corresponding viewmodel or null.</returns>
      public VMLateralSlopePoint GetViewModelForDataObject(LateralSlope pEncapsulatedObject)
      {
         foreach (VMLateralSlopePoint point in this.LateralSlopePoints)
         {
            if (point.EncapsulatedObject == pEncapsulatedObject)
            {
               return point;
            }
         }

         return null;
      }

      #endregion // Public Methods

      #region IDisposable

      /// <inheritdoc/>
      public override void Dispose()
      {
         // Detached first so no change event reaches the list while it is disposed and cleared.
         this.encapsulatedObject.CollectionChanged -= this.EncapsulatedObject_CollectionChanged;

         foreach (VMLateralSlopePoint point in this.LateralSlopePoints)
         {
            point.Dispose();
         }

         this.LateralSlopePoints.Clear();
      }

      #endregion // IDisposable

      #region Private Methods

      /// <summary>
      /// Keeps the view models in step with the lateral slopes of the road.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
      private void EncapsulatedObject_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               for (int i = 0; i < e.NewItems.Count; i++)
               {
                  var point = new VMLateralSlopePoint(e.NewItems[i] as LateralSlope);
                  // A negative starting index means the position is unknown, so the item is
                  // appended. Otherwise item i goes to NewStartingIndex + i, capped at Count.
                  // Example: a start of 2 with two new items and 5 existing points inserts at 2
                  // and then 3.
                  int index = e.NewStartingIndex < 0 ? this.LateralSlopePoints.Count : Math.Min(e.NewStartingIndex + i, this.LateralSlopePoints.Count);
                  this.LateralSlopePoints.Insert(index, point);
               }

               break;

            case NotifyCollectionChangedAction.Remove:
               foreach (LateralSlope lateralSlope in e.OldItems)
               {
                  // The match is by reference; a slope without a view model is ignored.
                  VMLateralSlopePoint point = this.GetViewModelForDataObject(lateralSlope);
                  if (point != null)
                  {
                     point.Dispose();
                     this.LateralSlopePoints.Remove(point);
                  }
               }

               break;

            case NotifyCollectionChangedAction.Move:
               this.LateralSlopePoints.Move(e.OldStartingIndex, e.NewStartingIndex);
               break;

            // Replace is handled like Reset: every view model is disposed and the list is rebuilt
            // from the handler, which keeps the order without any index bookkeeping.
            case NotifyCollectionChangedAction.Replace:
            case NotifyCollectionChangedAction.Reset:
               foreach (VMLateralSlopePoint point in this.LateralSlopePoints)
               {
                  point.Dispose();
               }

               this.LateralSlopePoints.Clear();
               foreach (LateralSlope lateralSlope in this.encapsulatedObject)
               {
                  this.LateralSlopePoints.Add(new VMLateralSlopePoint(lateralSlope));
               }

               break;
         }
      }

      #endregion // Private Methods
   }
}

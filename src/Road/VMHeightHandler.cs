using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
   /// <summary>
   /// Viewmodel representation of height data information.
   /// </summary>
   [Serializable]
   public class VMHeightHandler : VMBase
   {
      /// <summary>
      /// The encapsulated object.
      /// </summary>
      private HeightHandler encapsulatedObject;

      /// <summary>
      /// Initializes a new instance of the <see cref="VMHeightHandler"/> class.
      /// </summary>
      /// <param name="heightHandler">Height handler data object to be wrapped.</param>
      public VMHeightHandler(HeightHandler heightHandler)
      {
         this.encapsulatedObject = heightHandler;
         // The view models are built in the handler's enumeration order, so HeightPoints starts in
         // the same order as the data.
         this.HeightPoints = new ObservableCollection<VMHeightPoint>();

         foreach (Height height in heightHandler)
         {
            VMHeightPoint vmRoadHeight = new VMHeightPoint(height);
            this.HeightPoints.Add(vmRoadHeight);
         }

         // The subscription happens after the initial fill, so the existing heights are not added
         // a second time.
         this.encapsulatedObject.CollectionChanged += this.EncapsulatedObject_CollectionChanged;
      }

      #region Properties

      /// <summary>
      /// Gets or sets the road height points of this height gradation.
      /// </summary>
      public ObservableCollection<VMHeightPoint> HeightPoints
      {
         get;
         set;
      }

      #endregion // Properties

      #region Public Methods
      /// <summary>
      /// Method to reduce the number of points on the contained road object.
      /// </summary>
      /// <param name="tolerance">The tolerance.</param>
      public void ReduceNumberOfPoints(double tolerance)
      {
         this.encapsulatedObject.ReduceNumberOfPoints(tolerance);
      }

      /// <summary>
      /// Method to apply offset to the contained road objects.
      /// </summary>
      /// <param name="offset">The offset.</param>
      public void ApplyOffset(double offset)
      {
         this.encapsulatedObject.ApplyOffset(offset);
      }

      /// <summary>
      /// Changes the key.
      /// </summary>
      /// <param name="oldKey">The old key.</param>
      /// <param name="newKey">The new key.</param>
      /// <returns>In case of success true otherwise false.</returns>
      public bool ChangeKey(double oldKey, double newKey)
      {
         return this.encapsulatedObject.ChangeKey(oldKey, newKey);
      }

      #endregion // Public Methods

      #region IDisposable

      /// <inheritdoc/>
      public override void Dispose()
      {
         // Each child view model is disposed before the list is cleared, because cleared items can
         // no longer be reached here.
         if (this.HeightPoints != null)
         {
            foreach (VMHeightPoint vmRoadHeight in this.HeightPoints)
            {
               vmRoadHeight.Dispose();
            }

            this.HeightPoints.Clear();
         }

         if (this.encapsulatedObject != null)
         {
            this.encapsulatedObject.CollectionChanged -= this.EncapsulatedObject_CollectionChanged;
         }
      }

      #endregion // IDisposable

      #region Private Methods

      /// <summary>
      /// Event delegate for the road height list changed.
      /// When the encapsulated data object changes, the HeightPoints list of VMs changes too.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
      private void EncapsulatedObject_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
      {
         // Keeps HeightPoints mirroring the data collection. No branch calls base methods, so
         // nothing else is notified from here.
         switch (e.Action)
         {
            case NotifyCollectionChangedAction.Add:
               if (e.NewItems.Count > 0)
               {
                  for (int i = 0; i < e.NewItems.Count; i++)
                  {
                     VMHeightPoint vm = new VMHeightPoint(e.NewItems[i] as Height);
                     // Inserting at NewStartingIndex + i keeps the data order; two heights added
                     // at index 3 land at 3 and 4. A NewStartingIndex of -1 is not accepted here.
                     this.HeightPoints.Insert(e.NewStartingIndex + i, vm);
                  }
               }

               break;

            case NotifyCollectionChangedAction.Remove:
               if (e.OldItems.Count > 0)
               {
                  // Removed heights are found by reference, not by index. A height with no view
                  // model is skipped.
                  foreach (Height height in e.OldItems)
                  {
                     VMHeightPoint heightRemove = null;
                     foreach (VMHeightPoint vm in this.HeightPoints)
                     {
                        if (vm.EncapsulatedObject == height)
                        {
                           heightRemove = vm;
                           break;
                        }
                     }

                     if (heightRemove != null)
                     {
                        // The view model is disposed before it leaves the list, so it is never
                        // left undisposed and unreachable.
                        heightRemove.Dispose();
                        this.HeightPoints.Remove(heightRemove);
                     }
                  }
               }

               break;

            case NotifyCollectionChangedAction.Reset:
               // ItemSource might be cleared when only one VMHeightPoint is assumed to be existing
               // Keep first element and dispose all others
               if (this.HeightPoints.Count == 0)
               {
                  break;
               }

               // With 5 points, points 1 to 4 are disposed and only point 0 survives, still
               // wrapping its original Height.
               VMHeightPoint first = this.HeightPoints[0];
               for (int i = 1; i < this.HeightPoints.Count; i++)
               {
                  VMHeightPoint vmHeight = this.HeightPoints[i];
                  vmHeight.Dispose();
               }

               // The items are disposed before Clear, since Clear drops the last references to
               // them.
               this.HeightPoints.Clear();
               this.HeightPoints.Add(first);
               break;

            case NotifyCollectionChangedAction.Move:
               // Only one item is moved, at the old and new starting indexes.
               this.HeightPoints.Move(e.OldStartingIndex, e.NewStartingIndex);
               break;

            case NotifyCollectionChangedAction.Replace:
               // A Replace leaves HeightPoints unchanged, so its view model keeps wrapping the old
               // Height.
               return;
         }
      }

      #endregion

      /// <summary>
      /// Exports specific value information of the height value handler to a MAT file.
      /// </summary>
      /// <param name="filepath">Full path of the MAT file.</param>
      /// <returns>True, in case of success.</returns>
      public bool ExportMATFile(string filepath)
      {
         return this.encapsulatedObject.ExportMATFile(filepath);
      }

      /// <summary>
      /// Generates or returns the value item by the requested track position with a specific interpolation method.
      /// </summary>
      /// <param name="s">The requested track position.</param>
      /// <param name="interpolationType">Method of interpolation.</param>
      /// <returns>The value item.</returns>
      public VMHeightPoint GenerateValueItem(double s, VMInterpolationTypes interpolationType)
      {
         VMHeightPoint vmHeight;
         // Every value other than Cubic and Smooth, including Linear, maps to Linear. The returned
         // view model is new and is not added to HeightPoints.
         switch (interpolationType)
         {
            case VMInterpolationTypes.Cubic:
               vmHeight = new VMHeightPoint(this.encapsulatedObject.GenerateValueItem(s, torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.InterpolationTypes.Cubic));
               break;
            case VMInterpolationTypes.Smooth:
               vmHeight = new VMHeightPoint(this.encapsulatedObject.GenerateValueItem(s, torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.InterpolationTypes.Smooth));
               break;
            default:
               vmHeight = new VMHeightPoint(this.encapsulatedObject.GenerateValueItem(s, torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.InterpolationTypes.Linear));
               break;
         }

         return vmHeight;
      }

      /// <summary>
      /// Searches for a <see cref="VMHeightPoint"/> that is connected to a specific series point.
      /// </summary>
      /// <param name="seriesPoint">The series point to search for.</param>
      /// <returns>The view model that is connected with this series point or null.</returns>
      public VMHeightPoint GetHeightPointBySeriesPoint(object seriesPoint)
      {
         foreach (VMHeightPoint vmHeight in this.HeightPoints)
         {
            // The series point is compared by reference, and the first match wins.
            if (vmHeight.ConnectedSeriesPoint == seriesPoint)
            {
               return vmHeight;
            }
         }

         return null;
      }

      /// <summary>
      /// Gets the requested item by index.
      /// </summary>
      /// <param name="index">The requested index.</param>
      /// <returns>The requested item or null.</returns>
      public VMHeightPoint GetItemByIndex(int index)
      {
         VMHeightPoint item = null;
         var eObject = this.encapsulatedObject.GetItemByIndex(index);

         if (eObject != null)
         {
            foreach (var vmItem in this.HeightPoints)
            {
               // S is compared with exact double equality, so the first view model at that
               // position is returned. Null is returned when the index yields no data object.
               if (vmItem.S == eObject.S)
               {
                  item = vmItem;
                  break;
               }
            }
         }

         return item;
      }

      /// <summary>
      /// Returns the corresponding viewmodel for a given data object.
      /// </summary>
      /// <param name="pEncapsulatedObject">Data object.</param>
      /// <returns>The corresponding viewmodel or null.</returns>
      public VMHeightPoint GetViewModelForDataObject(Height pEncapsulatedObject)
      {
         VMHeightPoint viewModel = null;
         foreach (VMHeightPoint point in this.HeightPoints)
         {
            if (point.EncapsulatedObject == pEncapsulatedObject)
            {
               viewModel = point;
               break;
            }
         }

         return viewModel;
      }

      /// <summary>
      /// Imports specific value information of the height value handler from a MAT file.
      /// </summary>
      /// <param name="filepath">Full path of the MAT file.</param>
      /// <returns>True, in case of success.</returns>
      public bool ImportMATFile(string filepath)
      {
         return this.encapsulatedObject.ImportMATFile(filepath);
      }

      /// <summary>
      /// Inserts a data object at specific track position. When h is null a new data object is created.
      /// </summary>
      /// <param name="s">The track Position.</param>
      /// <param name="h">A data object HeightPoint.</param>
      public void Insert(double s, VMHeightPoint h = null)
      {
         // A null h inserts a default-constructed Height. HeightPoints is not touched here; it
         // changes only through the CollectionChanged handler.
         this.encapsulatedObject.Insert(s, h == null ? new Height() : h.EncapsulatedObject);
      }

      /// <summary>
      /// Generates the value item for specific track position and adds it to the height value handler.
      /// </summary>
      /// <param name="s">The track position.</param>
      /// <param name="type">method of interpolation.</param>
      public void InsertValueItem(double s, VMInterpolationTypes type)
      {
         switch (type)
         {
            case VMInterpolationTypes.Cubic:
               this.encapsulatedObject.InsertValueItem(s, torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.InterpolationTypes.Cubic);
               break;
            case VMInterpolationTypes.Smooth:
               this.encapsulatedObject.InsertValueItem(s, torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.InterpolationTypes.Smooth);
               break;
            default:
               this.encapsulatedObject.InsertValueItem(s, torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.InterpolationTypes.Linear);
               break;
         }
      }

      /// <summary>
      /// Removes a data object at specific track position.
      /// </summary>
      /// <param name="s">The track position.</param>
      public void Remove(double s)
      {
         VMHeightPoint height = null;
         // Exact double equality on S is used. A position with no view model is ignored, and the
         // data side is left untouched.
         foreach (VMHeightPoint point in this.HeightPoints)
         {
            if (point.S == s)
            {
               height = point;
               break;
            }
         }

         if (height != null)
         {
            this.encapsulatedObject.Remove(s);
         }
      }
   }
}

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using System.Linq;

  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
  using Enums = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
  using SegmentTypes = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.SegmentTypes;

  /// <summary>
  /// This class represents the viewmodel for a scenario road segment handler.
  /// It mediates between a scenario segment handler and all viewmodels for the segments of the handler.
  /// All inner viewmodels will be created and maintained in sync with the scenario object.
  /// </summary>
  [Serializable]
  public class VMSegmentHandler : VMBase
  {
    /// <summary>
    /// Collection of all segment viewmodels
    /// </summary>
    private ObservableCollection<VMSegment> segments;

    /// <summary>
    /// The encapsulated segment handler
    /// </summary>
    private SegmentHandler encapsulatedObject;
    
    /// <summary>
    /// Initializes a new instance of the <see cref="VMSegmentHandler"/> class.
    /// </summary>
    /// <param name="segmentHandler">The segment handler object that should be used.</param>
    public VMSegmentHandler(SegmentHandler segmentHandler)
    {
      // Create the view model collection and populate it with the view models
      // of every single segment.
      // Please note that the segments are given to the Viewmodel, but the segment handler is not.
      // This is because the handler does not do anything for us but is a wrapper object only.
      this.encapsulatedObject = segmentHandler;
      // Filled in the handler's order, so that position i holds the view model of segment i.
      this.segments = new ObservableCollection<VMSegment>();
      foreach (Segment s in segmentHandler)
      {
        VMSegment vm;
        switch (s.Type)
        {
          case Enums.SegmentTypes.Circular:
            vm = new VMCircular(s as Circular);
            break;
          case Enums.SegmentTypes.Clothoid:
            vm = new VMClothoid(s as Clothoid);
            break;
          case Enums.SegmentTypes.Spline:
            vm = new VMSpline(s as Spline);
            break;
          default:
            // Any type other than Circular, Clothoid or Spline gets a straight view model.
            vm = new VMStraight(s as Straight);
            break;
        }

        this.segments.Add(vm);
      }

      // The subscription of the CollectionChanged event "sinks" the change
      // of the data collection.
      this.encapsulatedObject.CollectionChanged += this.EncapsulatedObject_CollectionChanged;
    }

    /// <summary>
    /// Gets the view model collection of all registered segments.
    /// </summary>
    public ObservableCollection<VMSegment> Segments
    {
      // Callers should change segments through Insert, RemoveAt or ChangeType so the list stays in
      // step with the data.
      get { return this.segments; }
    }

    /// <summary>
    /// Changes the type of the Segment at <paramref name="index"/> to <paramref name="type"/>.
    /// </summary>
    /// <param name="index">The index of the <see cref="Segment"/> to manipulate.</param>
    /// <param name="type">The new type, the <see cref="Segment"/> should be casted to.</param>
    public void ChangeType(int index, SegmentTypes type)
    {
      switch (type)
      {
        case SegmentTypes.Circular:
          this.encapsulatedObject.ChangeType(index, Enums.SegmentTypes.Circular);
          break;
        case SegmentTypes.Clothoid:
          this.encapsulatedObject.ChangeType(index, Enums.SegmentTypes.Clothoid);
          break;
        case SegmentTypes.Spline:
          this.encapsulatedObject.ChangeType(index, Enums.SegmentTypes.Spline);
          break;
        default:
          // Every GUI type without its own case becomes Undefined, which the Add and Replace
          // handlers turn into a straight view model.
          this.encapsulatedObject.ChangeType(index, Enums.SegmentTypes.Undefined);
          break;
      }
    }
    
    /// <summary>
    /// Releases all used resource of the current instance.
    /// </summary>
    public override void Dispose()
    {
      // clear all entries of the collection
      if (this.segments != null)
      {
        foreach (VMSegment segment in this.segments)
        {
          // Each view model is disposed before the list is cleared, so each one releases its own
          // subscriptions.
          segment.Dispose();
        }

        this.segments.Clear();
      }

      // Unsubscribe from the event
      if (this.encapsulatedObject != null)
      {
        // Unsubscribing stops the data handler from keeping this instance alive or calling back
        // into it after disposal.
        this.encapsulatedObject.CollectionChanged -= this.EncapsulatedObject_CollectionChanged;
      }
    }

    /// <summary>
    /// Called the scenario segment handler introduces any change in his data.
    /// Updates the inner viewmodel collection.
    /// </summary>
    /// <param name="sender">sender who caused the event</param>
    /// <param name="e">event arguments</param>
    private void EncapsulatedObject_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          if (e.NewItems.Count > 0)
          {
            foreach (Segment s in e.NewItems)
            {
              VMSegment temp = null;
              switch (s.Type)
              {
                case Enums.SegmentTypes.Circular:
                  temp = new VMCircular(s as Circular);
                  break;
                case Enums.SegmentTypes.Clothoid:
                  temp = new VMClothoid(s as Clothoid);
                  break;
                case Enums.SegmentTypes.Spline:
                  temp = new VMSpline(s as Spline);
                  break;
                case Enums.SegmentTypes.Undefined:
                  temp = new VMStraight(s as Straight);
                  break;
              }

              // The view model goes to the same position the data handler reported for the new
              // segment.
              this.segments.Insert(e.NewStartingIndex, temp);
            }
          }

          break;
        case NotifyCollectionChangedAction.Move:
          // Both lists share positions, so the data's old and new indices apply unchanged.
          this.segments.Move(e.OldStartingIndex, e.NewStartingIndex);
          break;
        case NotifyCollectionChangedAction.Replace:
          // remove old items
          if (e.OldItems.Count > 0)
          {
            // Old view models are found by their data object rather than by index, so the lookup
            // does not depend on OldStartingIndex.
            foreach (Segment s in e.OldItems)
            {
              // Search corresponding VMSegment from List
              VMSegment temp = null;
              foreach(VMSegment vm in this.segments)
              {
                if (vm.EncapsulatedObject == s)
                {
                  temp = vm;
                  break;
                }
              }

              if (temp != null)
              {
                temp.Dispose();
                this.segments.Remove(temp);
              }
            }
          }

          // add new items
          if (e.NewItems.Count > 0)
          {
            foreach (Segment s in e.NewItems)
            {
              VMSegment temp = null;
              switch (s.Type)
              {
                case Enums.SegmentTypes.Circular:
                  temp = new VMCircular(s as Circular);
                  break;
                case Enums.SegmentTypes.Clothoid:
                  temp = new VMClothoid(s as Clothoid);
                  break;
                case Enums.SegmentTypes.Spline:
                  temp = new VMSpline(s as Spline);
                  break;
                case Enums.SegmentTypes.Undefined:
                  temp = new VMStraight(s as Straight);
                  break;
              }

              this.segments.Insert(e.NewStartingIndex, temp);
            }
          }

          break;
        case NotifyCollectionChangedAction.Reset:
          // Every view model is disposed, and the list is left empty.
          foreach (VMSegment vm in this.segments)
          {
            vm.Dispose();
          }

          this.segments.Clear();
          break;
        case NotifyCollectionChangedAction.Remove:
          if (e.OldItems.Count > 0)
          {
            foreach (Segment s in e.OldItems)
            {
              // Search corresponding VMSegment from List
              VMSegment temp = null;
              foreach(VMSegment vm in this.segments)
              {
                if (vm.EncapsulatedObject == s)
                {
                  temp = vm;
                  break;
                }
              }

              if (temp != null)
              {
                // Disposed before removal, so it releases its subscriptions while it is still
                // reachable.
                temp.Dispose();
                this.segments.Remove(temp);
              }
            }
          }

          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Search for the by returning a viewmodel for a given data object.
    /// </summary>
    /// <param name="encapsulatedObject">The data object.</param>
    /// <returns></returns>
    public VMSegment GetViewModelForDataObject(Segment encapsulatedObject)
    {
      // Stays null when no view model wraps the given segment.
      VMSegment toReturn = null;

      foreach (VMSegment vm in this.Segments)
      {
        if (vm.EncapsulatedObject == encapsulatedObject)
        {
          toReturn = vm;
          //found, leave foreach
          break;
        }
      }

      return toReturn;
    }

    /// <summary>
    /// Inserts the specified segment to the roadHandler before specified index.
    /// </summary>
    /// <param name="index">The index where to put the segment into the road (before).</param>
    /// <param name="segment">The segment to insert.</param>
    /// <returns>True if the segment could be inserted, otherwise false. Information can also be found in ErrorTracer.</returns>
    public bool Insert(int index, VMSegment segment)
    {
      // Only the data handler is changed; the new view model appears through the Add notification.
      return this.encapsulatedObject.Insert(index, segment.EncapsulatedObject);
    }

    /// <summary>
    /// Removes the segment from the road at the given index.
    /// </summary>
    /// <param name="index">Index of the remove to be removed</param>
    /// <returns>True if the remove could be removed, otherwise false. Information can also be found in ErrorTracer.</returns>
    public bool RemoveAt(int index)
    {
      // True when the data handler returned the removed segment, and false when it returned null.
      return this.encapsulatedObject.Remove(index) != null;
    }

    /// <summary>
    /// Search the segment at the given position.
    /// </summary>
    /// <param name="s">Position on the road.</param>
    /// <returns>Index of the segment, -1 in case of error</returns>
    public int SearchS(double s)
    {
      // Forwarded unchanged to the data handler, so a result of -1 is passed through to the
      // caller.
      return this.encapsulatedObject.SearchS(s);
    }
  }
}

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Collections.Specialized;
  using ScenarioManagement.ScenarioAccess.Data.Road;
  using ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

  /// <summary>
  /// Represents a set of road maps, reflecting MapHandler
  /// </summary>
  [Serializable]
  public class VMRoadSurfaceHandler : VMBase
  {
    /// <summary>
    /// View model delegate for EditTableMapRequest events of encapsulated VMRoadSurfaceHandler instance.
    /// Notifies external instance about request to view a table map.
    /// </summary>
    [field: NonSerialized]
    public event EditTableMapRequestHandler EditTableMapRequest;

    /// <summary>
    /// Encapsulated MapHandler instance
    /// </summary>
    private MapHandler<RoadMapPoint> encapsulatedObject;

    /// <summary>
    /// Initializes a new instance of the VMRoadSurfaceHandler class.
    /// </summary>
    /// <param name="baseMapHandler">Base item handler</param>
    public VMRoadSurfaceHandler(MapHandler<RoadMapPoint> baseMapHandler) 
    {
      this.encapsulatedObject = baseMapHandler;
      this.FilteredSurfaces = new ObservableCollection<VMRoadSurface>();
      this.Surfaces = new ObservableCollection<VMRoadSurface>();
      // One wrapper is built per map. An unlisted map type yields null, which is still added so
      // that Surfaces keeps one entry per map in the handler's order.
      foreach (Map<RoadMapPoint> item in baseMapHandler)
      {
        VMRoadSurface data = null;
        switch (item.Type)
        {
          case MapTypes.FrictionMap:
            data = new VMRoadFrictionMap(item as FrictionMap<RoadMapPoint>);
            break;
          case MapTypes.HeightMap:
            data = new VMRoadHeightMap(item as HeightMap<RoadMapPoint>);
            break;
          case MapTypes.HeightSineMap:
            data = new VMRoadHeightSineMap(item as HeightSineMap<RoadMapPoint>);
            break;
          case MapTypes.TextureMap:
            data = new VMRoadTextureMap(item as TextureMap<RoadMapPoint>);
            break;
          case MapTypes.TireMap:
            data = new VMRoadTireMap(item as TireMap<RoadMapPoint>);
            break;
          case MapTypes.TrapezoidHeightMap:
            data = new VMRoadTrapezoidHeightMap(item as TrapezoidHeightMap<RoadMapPoint>);
            break;
          default:
            break;
        }

        this.FilteredSurfaces.Add(data);
        this.Surfaces.Add(data);
      }

      // The handlers are attached only after both collections are filled from the existing maps.
      this.encapsulatedObject.CollectionChanged += this.EncapsulatedObject_CollectionChanged;
      this.encapsulatedObject.EditTableMapRequestHandler += this.EncapsulatedObject_EditTableMapRequestHandler;
    }

    /// <summary>
    /// Gets a collection of road surfaces
    /// FilteredSurfaces does not guarantee that RoadMaps come before RoadTextureMaps.
    /// </summary>
    public ObservableCollection<VMRoadSurface> FilteredSurfaces { get; private set; }

    /// <summary>
    /// Gets a collection of road surfaces which preserves the exact order of RoadMaps and RoadTextureMaps.
    /// </summary>
    public ObservableCollection<VMRoadSurface> Surfaces { get; private set; }

    /// <summary>
    /// Dispose all members.
    /// </summary>
    public override void Dispose()
    {
      if (this.FilteredSurfaces != null)
      {
        foreach (VMRoadSurface surface in this.FilteredSurfaces)
        {
          surface.Dispose();
        }

        this.FilteredSurfaces.Clear();
      }

      if (this.Surfaces != null)
      {
        foreach (VMRoadSurface surface in this.Surfaces)
        {
          surface.Dispose();
        }

        this.Surfaces.Clear();
      }

      if (this.encapsulatedObject != null)
      {
        this.encapsulatedObject.CollectionChanged -= this.EncapsulatedObject_CollectionChanged;
        this.encapsulatedObject.EditTableMapRequestHandler -= this.EncapsulatedObject_EditTableMapRequestHandler;
      }
    }

    /// <summary>
    /// Looks up the view model of the given table map and fires own event.
    /// </summary>
    /// <param name="map">The table map to edit</param>
    private void EncapsulatedObject_EditTableMapRequestHandler(TableMap<RoadMapPoint> map)
    {
      // The table map is matched by reference. If there is no matching VMRoadTableMap wrapper, no
      // event is raised.
      VMRoadTableMap editedVM = null;
      foreach (VMRoadSurface viewModel in this.Surfaces)
      {
        if (viewModel.EncapsulatedObject == map)
        {
          editedVM = viewModel as VMRoadTableMap;
          break;
        }
      }

      if (editedVM != null)
      {
        this.EditTableMapRequest?.Invoke(editedVM);
      }
    }

    /// <summary>
    /// Handles insertion, removal and repositioning of contained maps in the encapsulated MapHandler.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event arguments</param>
    private void EncapsulatedObject_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          if (e.NewItems.Count > 0)
          {
            // The index advances per item so a multi-item add keeps its order in Surfaces. For
            // example, NewStartingIndex 3 with two maps places them at 3 and 4. A negative index
            // means no position was given, so the items are appended.
            int index = e.NewStartingIndex;
            foreach (Map<RoadMapPoint> item in e.NewItems)
            {
              VMRoadSurface data = null;
              switch (item.Type)
              {
                case MapTypes.FrictionMap:
                  data = new VMRoadFrictionMap(item as FrictionMap<RoadMapPoint>);
                  break;
                case MapTypes.HeightMap:
                  data = new VMRoadHeightMap(item as HeightMap<RoadMapPoint>);
                  break;
                case MapTypes.HeightSineMap:
                  data = new VMRoadHeightSineMap(item as HeightSineMap<RoadMapPoint>);
                  break;
                case MapTypes.TextureMap:
                  data = new VMRoadTextureMap(item as TextureMap<RoadMapPoint>);
                  break;
                case MapTypes.TireMap:
                  data = new VMRoadTireMap(item as TireMap<RoadMapPoint>);
                  break;
                case MapTypes.TrapezoidHeightMap:
                  data = new VMRoadTrapezoidHeightMap(item as TrapezoidHeightMap<RoadMapPoint>);
                  break;
                default:
                  break;
              }

              // FilteredSurfaces always appends, so its order can differ from Surfaces.
              this.FilteredSurfaces.Add(data);
              if (index >= 0)
              {
                this.Surfaces.Insert(index++, data);
              }
              else
              {
                this.Surfaces.Add(data);
              }
            }
          }

          break;
        case NotifyCollectionChangedAction.Move:
          // Only Surfaces follows moves. FilteredSurfaces keeps its own order.
          this.Surfaces.Move(e.OldStartingIndex, e.NewStartingIndex);
          break;
        case NotifyCollectionChangedAction.Reset:
          foreach (VMRoadSurface surface in this.Surfaces)
          {
            surface.Dispose();
          }

          this.FilteredSurfaces.Clear();
          this.Surfaces.Clear();
          break;
        case NotifyCollectionChangedAction.Remove:
          if (e.OldItems.Count > 0)
          {
            foreach (Map<RoadMapPoint> item in e.OldItems)
            {
              VMRoadSurface data = null;
              // Wrappers are found by reference to the data map. A map without a wrapper is
              // skipped.
              foreach (VMRoadSurface surface in this.Surfaces)
              {
                if (surface.EncapsulatedObject == item)
                {
                  data = surface;
                  break;
                }
              }

              if (data != null)
              {
                data.Dispose();
                this.FilteredSurfaces.Remove(data);
                this.Surfaces.Remove(data);
              }
            }
          }

          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Gets the view model of a map contained in the encapsulated MapHandler.
    /// </summary>
    /// <param name="encapsulatedObject">The RoadMap contained in the MapHandler.</param>
    /// <returns>A view model designating the surface contained in the handler.</returns>
    public VMRoadSurface GetViewModelForDataObject(Map<RoadMapPoint> encapsulatedObject)
    {
      VMRoadSurface result = null;
      foreach (VMRoadSurface viewModel in this.Surfaces)
      {
        if (viewModel.EncapsulatedObject == encapsulatedObject)
        {
          result = viewModel;
          break;
        }
      }

      return result;
    }

    /// <summary>
    /// Creates a RoadSurface and adds it to the encapsulated MapHandler.
    /// </summary>
    /// <param name="item">surface to insert</param>
    /// <returns>true if an item was created</returns>
    public bool Insert(VMRoadSurface item)
    {
      // The handler keys maps by relative start point and type. The passed wrapper is disposed
      // whether or not the insert succeeded, so the caller must not use it afterwards.
      var point = new RoadMapPoint(item.RelativeStartPoint.X, item.RelativeStartPoint.Y, item.GetType());

      bool result = this.encapsulatedObject.Insert(point, item.EncapsulatedObject);
      item.Dispose();
      return result;
    }

    /// <summary>
    /// Removes a RoadSurface from the encapsulated MapHandler.
    /// </summary>
    /// <param name="item">surface to remove</param>
    /// <returns>true if an item was removed</returns>
    public bool Remove(VMRoadSurface item)
    {
      var point = new RoadMapPoint(item.RelativeStartPoint.X, item.RelativeStartPoint.Y, item.GetType());
      // Success means the handler returned the removed map instead of null.
      return this.encapsulatedObject.Remove(point) != null;
    }

    /// <summary>
    /// Removes the RoadSurfaces from the encapsulated MapHandler.
    /// </summary>
    /// <param name="items">surface to remove</param>
    /// <returns>true if all items were removed</returns>
    public bool Remove(List<VMRoadSurface> items)
    {
      bool result = true;
      foreach (VMRoadSurface item in items)
      {
        var point = new RoadMapPoint(item.RelativeStartPoint.X, item.RelativeStartPoint.Y, item.GetType());
        // Remove is called before result is checked, so every item is still attempted after an
        // earlier failure.
        result = (this.encapsulatedObject.Remove(point) != null) && result;
      }

      return result;
    }

    /// <summary>
    /// Represents the method that handles editing a surface.
    /// </summary>
    public delegate void EditTableMapRequestHandler(VMRoadTableMap map);
  }
}

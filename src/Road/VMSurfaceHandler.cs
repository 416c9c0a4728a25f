/*
 * Mirrors the maps held by a BaseMapHandler as VM surface wrappers in two observable collections,
 * FilteredSurfaces and Surfaces, which the constructor fills with the same wrapper instances in
 * the handler's enumeration order. Afterwards it listens to the handler's CollectionChanged event
 * to add wrappers for new maps, reorder entries and drop wrappers whose map left the handler, then
 * forwards that event to its own subscribers. Insert and Remove change the handler while detached
 * from that event, update both collections themselves and raise a Reset notification. Edit
 * requests for friction and height maps are re-raised as EditTableMapRequest with a new VM
 * wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.Data;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using VMSurfaceType = torneTec.QuaraRia.RoadGenerator.GUI.Road.VMSurface;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// This class encapsulates a dVITA <see cref="BaseMapHandler"/> reference.
    /// It provides prxoperties to ge availabe VM surface sections.
    /// </summary>
    [Serializable]
    public class VMSurfaceHandler : VMBase
    {
        #region Constructors and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VMSurfaceHandler"/> class.
        /// </summary>
        /// <param name="baseMapHandler"> The surface reference.
        /// </param>
        public VMSurfaceHandler(BaseMapHandler baseMapHandler)
        {
            // Kept for the event subscriptions below and for the keyed Insert and Remove calls on
            // the handler.
            m_encapsulatedObject = baseMapHandler;

            // Both collections receive the same wrapper objects, so a reference found in Surfaces
            // can be removed from FilteredSurfaces as well.
            m_filteredSurfaces = new ObservableCollection<VMSurface>();
            m_surfaces = new ObservableCollection<VMSurface>();

            // Each map is wrapped according to its Type value, and the cast with as relies on that
            // value matching the map's runtime class.
            foreach (BaseMap map in baseMapHandler)
            {
                VMSurface surface = null;
                switch (map.Type)
                {
                    case MapTypes.FrictionMap:
                        surface = new VMFrictionMap(map as FrictionMap);
                        break;
                    case MapTypes.HeightMap:
                        surface = new VMHeightMap(map as HeightMap);
                        break;
                    case MapTypes.HeightSineMap:
                        surface = new VMHeightSineMap(map as HeightSineMap);
                        break;
                    case MapTypes.TireMap:
                        surface = new VMTireMap(map as TireMap);
                        break;
                    case MapTypes.TrapezoidHeightMap:
                        surface = new VMTrapezoidHeightMap(map as TrapezoidHeightMap);
                        break;
                }

                // One wrapper is shared by both collections rather than creating two per map.
                m_filteredSurfaces.Add(surface);
                m_surfaces.Add(surface);
            }

            // Subscribing only after the initial fill means the existing maps are not wrapped a
            // second time by the Add handler.
            m_encapsulatedObject.CollectionChanged += new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);
            m_encapsulatedObject.EditTableMapRequestHandler += new BaseMapHandler.EditTableMapRequest(EncapsulatedObject_EditTableMapRequestHandler);
        }

        #endregion
        /// <summary>
        /// Definition of the delegate used by <see cref="VMSurfaceHandler.EditTableMapRequest"/>.
        /// </summary>
        /// <param name="map">The <see cref="VMTableMap"/> instance requested to edited.</param>
        public delegate void EditTableMapRequestHandler(VMTableMap map);

        #region Properties

        /// <summary>
        /// Gets the surfaces.
        /// </summary>
        /// <value>
        /// The surfaces.
        /// </value>
        public ObservableCollection<VMSurface> FilteredSurfaces
        {
            // Returns the live collection, so callers see every later add, move and remove.
            get { return (m_filteredSurfaces); }
        }

        /// <summary>
        /// Gets the surfaces.
        /// </summary>
        /// <value>
        /// The surfaces.
        /// </value>
        public ObservableCollection<VMSurface> Surfaces
        {
            // Returns the live collection, so callers see every later add, move and remove.
            get { return (m_surfaces); }
        }

        #endregion
        #region Events

        /// <summary>
        /// Occurs when the collection changed.
        /// </summary>
        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Occurs if somewhere the editor for road maps is requested.
        /// </summary>
        [field: NonSerialized]
        public event EditTableMapRequestHandler EditTableMapRequest;

        #endregion
        #region Methods

        /// <summary>
        /// Called when [encapsulated object edit table map request handler].
        /// </summary>
        /// <param name="map">The map.</param>
        private void EncapsulatedObject_EditTableMapRequestHandler(TableMap map)
        {
            // Each request builds a new wrapper around the map instead of reusing the one held in
            // Surfaces; table maps that are neither friction nor height maps raise no event.
            if (map is FrictionMap)
            {
                this.EditTableMapRequest(new VMFrictionMap(map as FrictionMap));
            }

            if (map is HeightMap)
            {
                this.EditTableMapRequest(new VMHeightMap(map as HeightMap));
            }
        }

        /// <summary>
        /// Handles the CollectionChanged event of the m_encapsulatedObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Collections.Specialized.NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void EncapsulatedObject_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add, Move, Remove and Reset change the local collections; any other action is
            // just forwarded to subscribers.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Every new map gets a wrapper chosen by its Type, exactly as in the
                    // constructor.
                    if (e.NewItems.Count > 0)
                    {
                        foreach (BaseMap map in e.NewItems)
                        {
                            VMSurface surface = null;
                            switch (map.Type)
                            {
                                case MapTypes.FrictionMap:
                                    surface = new VMFrictionMap(map as FrictionMap);
                                    break;
                                case MapTypes.HeightMap:
                                    surface = new VMHeightMap(map as HeightMap);
                                    break;
                                case MapTypes.HeightSineMap:
                                    surface = new VMHeightSineMap(map as HeightSineMap);
                                    break;
                                case MapTypes.TireMap:
                                    surface = new VMTireMap(map as TireMap);
                                    break;
                                case MapTypes.TrapezoidHeightMap:
                                    surface = new VMTrapezoidHeightMap(map as TrapezoidHeightMap);
                                    break;
                            }

                            m_filteredSurfaces.Add(surface);
                            m_surfaces.Add(surface);
                        }
                    }
                    break;
                // Uses the handler's indices on Surfaces only; FilteredSurfaces keeps its order.
                // For example, OldStartingIndex 0 and NewStartingIndex 2 moves the first wrapper
                // to the third position.
                case NotifyCollectionChangedAction.Move:
                    // move is not handled directly - so move without new line
                    m_surfaces.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                // Reset shares the removal path, but a Reset argument built with only the action
                // has a null OldItems, so the check below leaves both collections unchanged in
                // that case.
                case NotifyCollectionChangedAction.Remove:
                case NotifyCollectionChangedAction.Reset:
                    if (e.OldItems != null && e.OldItems.Count > 0)
                    {
                        foreach (BaseMap map in e.OldItems)
                        {
                            VMSurface del = null;
                            // The wrapper is found by reference equality of its encapsulated map,
                            // and the search stops at the first match.
                            foreach (VMSurface surface in m_surfaces)
                            {
                                if (surface.EncapsulatedObject == map)
                                {
                                    del = surface;
                                    break;
                                }
                            }

                            // A removed map without a wrapper is ignored.
                            if (del != null)
                            {
                                m_filteredSurfaces.Remove(del);
                                m_surfaces.Remove(del);
                            }
                        }
                    }
                    break;
            }

            // event handling
            if (CollectionChanged != null)
            {
                // The original arguments are forwarded after the local collections have been
                // updated, so subscribers see the new state.
                CollectionChanged(this, e);
            }
        }

        /// <summary>
        /// Inserts the specified item.
        /// </summary>
        /// <param name="item">The surface section.</param>
        public void Insert(VMSurface item)
        {
            // because the created surface map is not the same as it will be catched here in the event
            m_encapsulatedObject.CollectionChanged -= new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);
            // VMFrictionMap overrides GetType to return its encapsulated map's type, so the key
            // combines the start point coordinates with the data type of the map.
            MapPoint key = new MapPoint(item.StartPoint.X, item.StartPoint.Y, item.GetType());
            // Inserting while detached keeps the handler's own Add notification from creating a
            // second wrapper; the given item is added to the collections directly below.
            m_encapsulatedObject.Insert(key, item.EncapsulatedObject);
            m_encapsulatedObject.CollectionChanged += new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);

            // These properties return the same fields, so the item ends up in both collections.
            FilteredSurfaces.Add(item);
            Surfaces.Add(item);

            // event handling
            if (CollectionChanged != null)
            {
                // Subscribers get a Reset without the inserted item instead of an Add
                // notification.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Removes the specified item.
        /// </summary>
        /// <param name="item">The surface section to be removed.</param>
        public void Remove(VMSurface item)
        {
            m_encapsulatedObject.CollectionChanged -= new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);
            // The key must be built the same way as in Insert, from start point and type, or the
            // handler will not find the map.
            MapPoint key = new MapPoint(item.StartPoint.X, item.StartPoint.Y, item.GetType());
            m_encapsulatedObject.Remove(key);
            m_encapsulatedObject.CollectionChanged += new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);

            // Removing locally by reference works because the item is the wrapper stored in both
            // collections.
            m_filteredSurfaces.Remove(item);
            m_surfaces.Remove(item);

            // event handling
            if (CollectionChanged != null)
            {
                // Subscribers get a Reset instead of a Remove that names the item.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Removes the multi.
        /// </summary>
        /// <param name="items">The surface sections.</param>
        public void Remove(List<VMSurface> items)
        {
            // The handler stays detached for the whole loop and is reattached once at the end.
            m_encapsulatedObject.CollectionChanged -= new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);
            foreach (VMSurface item in items)
            {
                // Each item's key is built from its current start point, so moving a start point
                // between Insert and Remove changes the key.
                MapPoint key = new MapPoint(item.StartPoint.X, item.StartPoint.Y, item.GetType());
                m_encapsulatedObject.Remove(key);

                // Handler and local collections are updated per item, so both stay aligned item by
                // item.
                m_filteredSurfaces.Remove(item);
                m_surfaces.Remove(item);
            }
            m_encapsulatedObject.CollectionChanged += new NotifyCollectionChangedEventHandler(EncapsulatedObject_CollectionChanged);

            // event handling
            if (CollectionChanged != null)
            {
                // A single Reset is raised for the whole batch, also when the list is empty.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        #endregion
        #region Fields

        /// <summary>
        /// Source of truth for the maps; the two collections below only mirror it.
        /// </summary>
        BaseMapHandler m_encapsulatedObject;
        /// <summary>
        /// Always receives the same additions and removals as Surfaces, but not the moves.
        /// </summary>
        ObservableCollection<VMSurface> m_filteredSurfaces;
        /// <summary>
        /// The only collection reordered when the handler reports a Move.
        /// </summary>
        ObservableCollection<VMSurface> m_surfaces;

        #endregion
    }
}

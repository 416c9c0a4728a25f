/*
 * View-model layer that wraps junction surface maps (Map<JunctionMapPoint>) for display and
 * editing in a property grid. VMJunctionSurface is the abstract base around one map and two
 * start-point view-models; it also serializes maps through an XML data contract serializer
 * obtained from the factory manager, and converts a map into a road surface view-model.
 * VMJunctionSurfaceHandler mirrors a MapHandler's maps into two ObservableCollections, keeps them
 * in step through the handler's CollectionChanged event, and turns insert and remove calls into
 * start-point keyed calls on that handler. VMJunctionSurfacePoint wraps a JunctionMapPoint,
 * forwards X, Y and Rho (exposed as AngleZ), and relays its change notifications upward. Each
 * type's Dispose detaches the event handlers that type attached.
 */
using torneTec.Visualization;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;
using System.IO;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    /// <summary>
    /// Base view-model for one junction surface map; concrete subclasses decide the wrapped map
    /// type, the grid group, the map type string and the value returned by GetType.
    /// </summary>
    [Serializable]
    public abstract class VMJunctionSurface : VMPropertyReferenceContainer
    {
        /// <summary>
        /// The wrapped data map. The handler matches view-models to data maps by reference equality
        /// on this property, and Serialize, ConvertToRoadSurface, OffsetLeft and OffsetRight all
        /// read from it.
        /// </summary>
        internal abstract Map<JunctionMapPoint> EncapsulatedObject { get; }

        [Browsable(false)]
        public abstract string Group { get; }

        /// <summary>
        /// Read-only in the grid; the value is shown in metres with at most two decimals.
        /// </summary>
        [XGrid.LocalizedDescription("XGrid_SurfaceLengthDescription")]
        [XGrid.LocalizedDisplayName("XGrid_SurfaceLength")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482366)]
        public abstract double Length { get; set; }


        [Browsable(false)]
        public abstract string MapType { get; }

        [XGrid.LocalizedDescription("XGrid_SurfaceNameDescription")]
        [XGrid.LocalizedDisplayName("XGrid_SurfaceName")]
        [SortOrder(100)]
        [HelpID(528482367)]
        public abstract string Name { get; set; }

        [XGrid.LocalizedDescription("XGrid_SurfaceTypeDescription")]
        [XGrid.LocalizedDisplayName("XGrid_SurfaceType")]
        [SortOrder(90)]
        [HelpID(528482369)]
        public abstract MapTypes Type { get; }

        [XGrid.LocalizedDescription("XGrid_SurfaceWidthDescription")]
        [XGrid.LocalizedDisplayName("XGrid_SurfaceWidth")]
        [ReadOnly(true)]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482370)]
        public abstract double Width { get; set; }
                
        /// <summary>
        /// Hides object.GetType with a Type of the subclass's choosing. Insert and Remove pass this
        /// result as the fourth argument when building the JunctionMapPoint key, so the value a
        /// subclass returns becomes part of that key.
        /// </summary>
        public abstract new System.Type GetType();

        /// <summary>
        /// A new serializer is created through the factory on every read, so Serialize and
        /// Deserialize each fetch their own instance.
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
        {
            get { return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create(); }
        }

        /// <summary>
        /// Builds both start-point view-models from the data map and subscribes to them, so that
        /// coordinate changes on either point reach this surface's listeners.
        /// </summary>
        public VMJunctionSurface(Map<JunctionMapPoint> baseMap)
            : base(baseMap)
        {
            // Alias support is off for the absolute start point, so no AngleZ-to-Rho mapping is
            // added for it; the relative start point below keeps the mapping.
            AbsoluteStartPoint = new VMJunctionSurfacePoint(baseMap.AbsoluteStartPoint, false);
            AbsoluteStartPoint.PropertyChanged += SurfacePoint_PropertyChanged;

            RelativeStartPoint = new VMJunctionSurfacePoint(baseMap.StartPoint, true);
            RelativeStartPoint.PropertyChanged += SurfacePoint_PropertyChanged;
        }

        [XGrid.LocalizedDescription("XGrid_SurfaceAbsoluteStartPointDescription")]
        [XGrid.LocalizedDisplayName("XGrid_SurfaceAbsoluteStartPoint")]
        [SortOrder(75)]
        [HelpID(528482365)]
        public VMSurfacePoint AbsoluteStartPoint { get; set; }

        [Browsable(false)]
        public double OffsetLeft { get{ return EncapsulatedObject.DistanceToLeft; } }

        [Browsable(false)]
        public double OffsetRight { get{ return EncapsulatedObject.DistanceToRight; } }

        [XGrid.LocalizedDescription("XGrid_SurfaceRelativeStartPointDescription")]
        [XGrid.LocalizedDisplayName("XGrid_SurfaceRelativeStartPoint")]
        [SortOrder(70)]
        [HelpID(528482368)]
        public VMSurfacePoint RelativeStartPoint { get; set; }

        /// <summary>
        /// Reads a Map&lt;JunctionMapPoint&gt; from the stream and wraps it by its Type. Only
        /// Friction, Height, Textures and Tire are covered; for any other type the result is null.
        /// If the runtime class of the map does not match its Type, the "as" cast passes null to
        /// the constructor.
        /// </summary>
        public static VMJunctionSurface Deserialize(MemoryStream item)
        {
            var entityBase = SerializeHelper.Deserialize<Map<JunctionMapPoint>>(item);
            VMJunctionSurface map = null;
            switch (entityBase.Type)
            {
                case MapTypes.Friction:
                    map = new VMJunctionFrictionMap(entityBase as FrictionMap<JunctionMapPoint>);
                    break;
                case MapTypes.Height:
                    map = new VMJunctionHeightMap(entityBase as HeightMap<JunctionMapPoint>);
                    break;
                case MapTypes.Textures:
                    map = new VMJunctionTextureMap(entityBase as TextureMap<JunctionMapPoint>);
                    break;
                case MapTypes.Tire:
                    map = new VMJunctionTireMap(entityBase as TireMap<JunctionMapPoint>);
                    break;
            }

            return map;
        }

        /// <summary>
        /// Writes only the wrapped data map, so view-model state such as event subscriptions is not
        /// part of the stream.
        /// </summary>
        public static MemoryStream Serialize(VMJunctionSurface item)
        {
            return SerializeHelper.Serialize(item.EncapsulatedObject);
        }

        /// <summary>
        /// Converts the map's points to RoadMapPoint, then wraps the result in the road view-model
        /// for its Type. This switch covers six types, including HeightSine and TrapezoidHeight,
        /// which the junction-side switches lack; any type outside the six returns null.
        /// </summary>
        public VMRoadSurface ConvertToRoadSurface()
        {
            var map = this.EncapsulatedObject.Convert<RoadMapPoint>();
            VMRoadSurface roadmap = null;
            switch (map.Type)
            {
                case MapTypes.Friction:
                    roadmap = new VMRoadFrictionMap(map as FrictionMap<RoadMapPoint>);
                    break;
                case MapTypes.Height:
                    roadmap = new VMRoadHeightMap(map as HeightMap<RoadMapPoint>);
                    break;
                case MapTypes.HeightSine:
                    roadmap = new VMRoadHeightSineMap(map as HeightSineMap<RoadMapPoint>);
                    break;
                case MapTypes.Textures:
                    roadmap = new VMRoadTextureMap(map as TextureMap<RoadMapPoint>);
                    break;
                case MapTypes.Tire:
                    roadmap = new VMRoadTireMap(map as TireMap<RoadMapPoint>);
                    break;
                case MapTypes.TrapezoidHeight:
                    roadmap = new VMRoadTrapezoidHeightMap(map as TrapezoidHeightMap<RoadMapPoint>);
                    break;
            }

            return roadmap;
        }

        /// <summary>
        /// Each handler is removed before its point is disposed, and base.Dispose runs last, after
        /// both points are released.
        /// </summary>
        public override void Dispose()
        {
            if (this.AbsoluteStartPoint != null)
            {
                this.AbsoluteStartPoint.PropertyChanged -= SurfacePoint_PropertyChanged;
                this.AbsoluteStartPoint.Dispose();
            }

            if (this.RelativeStartPoint != null)
            {
                this.RelativeStartPoint.PropertyChanged -= SurfacePoint_PropertyChanged;
                this.RelativeStartPoint.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Translates point property names into "AbsoluteStartPoint.*" paths whichever point raised
        /// the event. Rho is reported as AngleZ, and any other name is ignored. A null PropertyName
        /// would throw, because Equals is called on it.
        /// </summary>
        private void SurfacePoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("X"))
                FirePropertyChangedEvent("AbsoluteStartPoint.X");

            if (e.PropertyName.Equals("Y"))
                FirePropertyChangedEvent("AbsoluteStartPoint.Y");

            if (e.PropertyName.Equals("Rho"))
                FirePropertyChangedEvent("AbsoluteStartPoint.AngleZ");
        }
    }

    /// <summary>
    /// Keeps the Surfaces and FilteredSurfaces collections of view-models in step with a MapHandler
    /// of junction maps.
    /// </summary>
    [Serializable]
    public class VMJunctionSurfaceHandler : VMBase
    {
        /// <summary>
        /// Raised with a view-model built for a table map whose editing the MapHandler requests.
        /// </summary>
        public delegate void EditTableMapRequestHandler(VMJunctionTableMap map);

        [field: NonSerialized]
        public event EditTableMapRequestHandler EditTableMapRequest;

        /// <summary>
        /// The data-side handler. It is the source of truth: inserts and removes go to it, and the
        /// view-model collections follow through its CollectionChanged event.
        /// </summary>
        private MapHandler<JunctionMapPoint> encapsulatedObject;

        /// <summary>
        /// Wraps the maps already present, in enumeration order, before subscribing, so these maps
        /// are not added a second time by the Add handler. A map whose Type is outside the four
        /// cases is added as a null entry.
        /// </summary>
        public VMJunctionSurfaceHandler(MapHandler<JunctionMapPoint> baseMapHandler)
        {
            encapsulatedObject = baseMapHandler;

            // Both collections start with the same instances. Add, Remove and Reset keep them
            // equal, while Move only reorders Surfaces.
            this.FilteredSurfaces = new System.Collections.ObjectModel.ObservableCollection<VMJunctionSurface>();
            this.Surfaces = new System.Collections.ObjectModel.ObservableCollection<VMJunctionSurface>();

            foreach (var item in baseMapHandler)
            {
                VMJunctionSurface map = null;
                switch (item.Type)
                {
                    case MapTypes.Friction:
                        map = new VMJunctionFrictionMap(item as FrictionMap<JunctionMapPoint>);
                        break;
                    case MapTypes.Height:
                        map = new VMJunctionHeightMap(item as HeightMap<JunctionMapPoint>);
                        break;
                    case MapTypes.Textures:
                        map = new VMJunctionTextureMap(item as TextureMap<JunctionMapPoint>);
                        break;
                    case MapTypes.Tire:
                        map = new VMJunctionTireMap(item as TireMap<JunctionMapPoint>);
                        break;
                }

                this.FilteredSurfaces.Add(map);
                this.Surfaces.Add(map);
            }

            encapsulatedObject.CollectionChanged += encapsulatedObject_CollectionChanged;
            encapsulatedObject.EditTableMapRequestHandler += new MapHandler<JunctionMapPoint>.EditTableMapRequest(encapsulatedObject_EditTableMapRequestHandler);
        }

        public System.Collections.ObjectModel.ObservableCollection<VMJunctionSurface> FilteredSurfaces { get; set; }

        public System.Collections.ObjectModel.ObservableCollection<VMJunctionSurface> Surfaces { get; set; }

        /// <summary>
        /// The same view-model instance usually sits in both collections, so it receives Dispose
        /// once per collection; view-model Dispose therefore has to tolerate being called more than
        /// once.
        /// </summary>
        public override void Dispose()
        {
            if (this.FilteredSurfaces != null)
            {
                foreach (var item in this.FilteredSurfaces)
                {
                    item.Dispose();
                }
                
                this.FilteredSurfaces.Clear();
            }

            if (this.Surfaces != null)
            {
                foreach (var item in this.Surfaces)
                {
                    item.Dispose();
                }

                this.Surfaces.Clear();
            }

            // Removing with a freshly created delegate works because delegate equality compares
            // the target and the method, not the instance.
            if (this.encapsulatedObject != null)
            {
                this.encapsulatedObject.CollectionChanged -= encapsulatedObject_CollectionChanged;
                this.encapsulatedObject.EditTableMapRequestHandler -= new MapHandler<JunctionMapPoint>.EditTableMapRequest(encapsulatedObject_EditTableMapRequestHandler);
            }

            
        }

        /// <summary>
        /// Wraps the table map only when it is a friction map or a height map, and only when
        /// someone is subscribed; any other table map raises nothing. Each request builds a new
        /// view-model instead of reusing the one held in Surfaces.
        /// </summary>
        private void encapsulatedObject_EditTableMapRequestHandler(TableMap<JunctionMapPoint> map)
        {
            if (this.EditTableMapRequest != null)
            {
                FrictionMap<JunctionMapPoint> frmap = map as FrictionMap<JunctionMapPoint>;
                if (frmap != null)
                {
                    this.EditTableMapRequest.Invoke(new VMJunctionFrictionMap(frmap));
                }

                HeightMap<JunctionMapPoint> hmap = map as HeightMap<JunctionMapPoint>;
                if (hmap != null)
                {
                    this.EditTableMapRequest.Invoke(new VMJunctionHeightMap(hmap));
                }
            }
        }

        /// <summary>
        /// Applies data-side changes to the view-model collections. Any action outside Add, Move,
        /// Reset and Remove, such as Replace, leaves both collections unchanged.
        /// </summary>
        private void encapsulatedObject_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // New view-models are appended to the end of both collections; e.NewStartingIndex
                // is not used, so order follows arrival, not position.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    if (e.NewItems.Count > 0)
                    {
                        foreach (Map<JunctionMapPoint> map in e.NewItems)
                        {
                            VMJunctionSurface roadmap = null;

                            switch (map.Type)
                            {
                                case MapTypes.Friction:
                                    roadmap = new VMJunctionFrictionMap(map as FrictionMap<JunctionMapPoint>);
                                    break;
                                case MapTypes.Height:
                                    roadmap = new VMJunctionHeightMap(map as HeightMap<JunctionMapPoint>);
                                    break;
                                case MapTypes.Textures:
                                    roadmap = new VMJunctionTextureMap(map as TextureMap<JunctionMapPoint>);
                                    break;
                                case MapTypes.Tire:
                                    roadmap = new VMJunctionTireMap(map as TireMap<JunctionMapPoint>);
                                    break;
                            }

                            this.FilteredSurfaces.Add(roadmap);
                            this.Surfaces.Add(roadmap);
                        }
                    }
                    break;
                // Reorders Surfaces only. For example, moving index 3 to index 0 in the data list
                // leaves FilteredSurfaces in its old order.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    this.Surfaces.Move(e.OldStartingIndex, e.NewStartingIndex);
                    break;
                // Disposes every item in Surfaces before clearing both collections. Because both
                // collections hold the same instances, this releases the items in FilteredSurfaces
                // as well.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    foreach (var surface in this.Surfaces)
                    {
                        surface.Dispose();
                    }

                    this.FilteredSurfaces.Clear();
                    this.Surfaces.Clear();
                    break;
                // Each removed data map is found by reference among the Surfaces, then disposed
                // and taken out of both collections. A map with no matching view-model is skipped.
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    if (e.OldItems.Count > 0)
                    {
                        foreach (Map<JunctionMapPoint> map in e.OldItems)
                        {
                            VMJunctionSurface removedMap = null;

                            foreach (var surface in this.Surfaces)
                            {
                                if (surface.EncapsulatedObject == map)
                                {
                                    removedMap = surface;
                                    break;
                                }
                            }

                            if (removedMap != null)
                            {
                                removedMap.Dispose();

                                this.FilteredSurfaces.Remove(removedMap);
                                this.Surfaces.Remove(removedMap);

                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Linear search by reference; returns null when no view-model wraps the given map.
        /// </summary>
        public VMJunctionSurface GetViewModelForDataObject(Map<JunctionMapPoint> pEncapsulatedObject)
        {
            VMJunctionSurface viewMap = null;
            foreach (var surface in this.Surfaces)
            {
                if (surface.EncapsulatedObject == pEncapsulatedObject)
                {
                    viewMap = surface;
                    break;
                }
            }

            return viewMap;
        }

        /// <summary>
        /// Keys the insert by the item's relative start point (X, Y, AngleZ) and its GetType
        /// result. The passed view-model is disposed whatever the result; if the MapHandler raises
        /// Add, the Add case above builds a fresh view-model for the inserted map.
        /// </summary>
        public bool Insert(VMJunctionSurface item)
        {
            var startpoint = new JunctionMapPoint(item.RelativeStartPoint.X, item.RelativeStartPoint.Y, item.RelativeStartPoint.AngleZ, item.GetType());
            var retVal = encapsulatedObject.Insert(startpoint, item.EncapsulatedObject);
            item.Dispose();

            return retVal;
        }

        /// <summary>
        /// Uses the same key as Insert and reports success when the handler returns a non-null
        /// removed map. The item itself is not disposed here; that happens in the Remove case when
        /// the event arrives.
        /// </summary>
        public bool Remove(VMJunctionSurface item)
        {
            var startpoint = new JunctionMapPoint(item.RelativeStartPoint.X, item.RelativeStartPoint.Y, item.RelativeStartPoint.AngleZ, item.GetType());
            return encapsulatedObject.Remove(startpoint) != null;
        }

        /// <summary>
        /// Tries every item even after a failure and returns true only if all removals succeed. For
        /// example, with results true, false, true, retVal goes true, false, false. An empty list
        /// returns true.
        /// </summary>
        public bool Remove(System.Collections.Generic.List<VMJunctionSurface> items)
        {
            bool retVal = true;

            foreach (var item in items)
            {
                var startpoint = new JunctionMapPoint(item.RelativeStartPoint.X, item.RelativeStartPoint.Y, item.RelativeStartPoint.AngleZ, item.GetType());
                retVal &= encapsulatedObject.Remove(startpoint) != null;
            }

            return retVal;
        }
    }

    /// <summary>
    /// Point view-model that reads and writes a JunctionMapPoint directly, so edits in the grid
    /// change the data point itself.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(XGrid.SurfacePointConverter))]
    public class VMJunctionSurfacePoint : VMSurfacePoint
    {
        private JunctionMapPoint encapsulatedObject;

        /// <summary>
        /// Alias support defaults to on. When on, ExtendMapping links the AngleZ display name to
        /// the point's Rho property.
        /// </summary>
        public VMJunctionSurfacePoint(JunctionMapPoint point, bool isAliasSupported = true) : base(point)
        {
            this.encapsulatedObject = point;
            this.encapsulatedObject.PropertyChanged += encapsulatedObject_PropertyChanged;

            this.IsAliasSupported = isAliasSupported;

            if (this.IsAliasSupported)
            {
                this.ExtendMapping("AngleZ", "Rho", this.encapsulatedObject);
            }
        }

        /// <summary>
        /// AngleZ has no storage of its own; it reads and writes the point's Rho.
        /// </summary>
        public override double AngleZ { get { return encapsulatedObject.Rho; } set { encapsulatedObject.Rho = value; } }

        internal override Point EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        public override double X { get { return encapsulatedObject.X; } set { encapsulatedObject.X = value; } }

        public override double Y { get { return encapsulatedObject.Y; } set { encapsulatedObject.Y = value; } }

        public override void Dispose()
        {
            if (this.encapsulatedObject != null)
            {
                this.encapsulatedObject.PropertyChanged -= encapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Passes the data point's property name through unchanged, so a Rho change arrives
        /// upstream as "Rho", which SurfacePoint_PropertyChanged then maps to AngleZ. It also
        /// raises the object-changed event for every property change.
        /// </summary>
        private void encapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            FireObjectChangedEvent();
        }
    }
}

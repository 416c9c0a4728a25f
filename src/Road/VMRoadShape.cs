/*
 * Wraps road data objects so a property grid can show and edit them. VMRoadShape forwards edits to
 * a RoadShape and keeps an observable list of node wrappers in step with the shape's own node
 * collection by replaying that collection's change events. VMRoadTextureMap wraps a texture map
 * and presents its texture through an image selector, and VMAllowedManeuver turns a lane link's
 * maneuver flags into display text. Change events raised by the data objects come back as
 * property-change notifications on the wrappers. Dispose detaches those handlers so the data
 * objects stop calling into disposed wrappers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    using RoadNetwork;

    #region VMRoadShape Class

    /// <summary>
    /// ViewModel of the Shape
    /// </summary>
    [Serializable]
    public class VMRoadShape : VMShape
    {
        /// <summary>
        /// Calls Create on the factory at every access, so each serialize or deserialize call works
        /// with the serializer that call returns; nothing is kept in this class.
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
        {
            get { return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create(); }
        }

        /// <summary>
        /// The order matters here: the Nodes list is built and filled from the current nodes before
        /// the collection-change handler is attached, so the handler never finds Nodes unset and no
        /// existing node is wrapped twice.
        /// </summary>
        public VMRoadShape(RoadShape shape) : base(shape)
        {
            EncapsulatedObject = shape;

            EncapsulatedObject.PositionChanged += EncapsulatedObject_PositionChanged;
            EncapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;

            Nodes = new ObservableCollection<VMRoadNode>();

            foreach (RoadNode node in EncapsulatedObject.ReadOnlyNodes)
            {
                Nodes.Add(CreateWrapper(node));
            }

            EncapsulatedObject.ReadOnlyNodes.CollectionChangedEvent += Nodes_CollectionChangedEvent;
        }

        #region Properties
        /// <summary>
        /// Hidden from the grid. It is true only with three or more node wrappers, and its change
        /// is raised at the end of every collection-change handling, since any action may change
        /// the count.
        /// </summary>
        [Browsable(false)]
        public bool CanNodesBeRemoved => Nodes.Count > 2;

        #region RoadShape
        /// <summary>
        /// Reads and writes go straight to the data shape; the grid learns of changes through
        /// PositionChanged, which raises S and D together.
        /// </summary>
        [LocalizedCategory("XGrid_Category_ShapePosition", -1)]
        [LocalizedDescription("XGrid_RoadShape_DDescription")]
        [LocalizedDisplayName("XGrid_RoadShape_D")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482707)]
        public double D
        {
            get { return EncapsulatedObject.D; }
            set { EncapsulatedObject.D = value; }
        }

        /// <summary>
        /// The wrapped shape, set once in the constructor. Every edit made through this view model
        /// lands on it.
        /// </summary>
        internal RoadShape EncapsulatedObject { get; }

        [Browsable(false)]
        public ObservableCollection<VMRoadNode> Nodes { get; }

        /// <summary>
        /// Browsable(false) keeps this out of the grid even though it carries category and display
        /// attributes.
        /// </summary>
        [LocalizedCategory("XGrid_Category_ShapePosition", -1)]
        [LocalizedDescription("XGrid_RoadShape_RotationDescription")]
        [LocalizedDisplayName("XGrid_RoadShape_Rotation")]
        [SortOrder(30)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [Browsable(false)]
        [HelpID(528482708)]
        public double Rotation
        {
            get { return EncapsulatedObject.Rotation; }
            set { EncapsulatedObject.Rotation = value; }
        }

        /// <summary>
        /// Passes straight through to the data shape, like D; a position change re-raises both S
        /// and D.
        /// </summary>
        [LocalizedCategory("XGrid_Category_ShapePosition", -1)]
        [LocalizedDescription("XGrid_RoadShape_SDescription")]
        [LocalizedDisplayName("XGrid_RoadShape_S")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482709)]
        public double S
        {
            get { return EncapsulatedObject.S; }
            set { EncapsulatedObject.S = value; }
        }
        #endregion
        #endregion

        #region Method
        /// <summary>
        /// Deserialize a road shape
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static VMRoadShape Deserialize(MemoryStream item)
        {
            // A null result from the serializer gives null instead of a wrapper. Otherwise a new
            // wrapper is built, which attaches its handlers to the freshly read shape.
            RoadShape result = SerializeHelper.Deserialize<RoadShape>(item);
            return result is null ? null : new VMRoadShape(result);
        }

        /// <summary>
        ///  serialize a road shape
        /// </summary>
        /// <param name="item"></param> 
        /// <returns></returns>
        public static MemoryStream Serialize(VMRoadShape item)
        {
            // Only the data shape is serialized, not wrapper state such as the Nodes list; a null
            // item throws when EncapsulatedObject is read.
            return SerializeHelper.Serialize(item.EncapsulatedObject);
        }

        /// <summary>
        /// Change the segment section type.
        /// New section type creation may fail.   
        /// </summary>
        /// <param name="node">target node</param>
        /// <param name="type">new segment section type</param>
        /// <returns></returns>
        public VMRoadNode ChangeNodeType(VMRoadNode node, RoadSectionTypes type)
        {
            // The data shape does the change. The lookup depends on the collection-change handler
            // having already added a wrapper for the returned node; Single throws if no wrapper or
            // more than one wrapper holds it.
            INode dataNode = EncapsulatedObject.ChangeNodeType(node.EncapsulatedObject, type);
            if(dataNode != null)
            {
                return Nodes.Single(item => item.EncapsulatedObject == dataNode);
            }

            return null;
        }

        /// <summary>
        /// tell the wrapper and data objects to clean up references (or eventhandlers).
        /// </summary>
        public override void Dispose()
        {
            // Each node wrapper is disposed before the list is cleared, so none is left with live
            // handlers.
            if (Nodes != null)
            {
                foreach (VMRoadNode vmNode in Nodes)
                {
                    vmNode.Dispose();
                }

                Nodes.Clear();
            }

            // Detaches all three handlers that the constructor attached, so the shape no longer
            // holds a reference to this wrapper.
            if (EncapsulatedObject != null)
            {
                EncapsulatedObject.ReadOnlyNodes.CollectionChangedEvent -= Nodes_CollectionChangedEvent;

                EncapsulatedObject.PositionChanged -= EncapsulatedObject_PositionChanged;
                EncapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }
        #endregion

        #region Privat Methods
        /// <summary>
        /// Picks the wrapper class from the node's section type. Only Offset and SmoothOffset have
        /// a case; any other type gives null, and that null is what gets stored in Nodes.
        /// </summary>
        private VMRoadNode CreateWrapper(RoadNode node)
        {
            VMRoadNode result = null;

            switch (node.SectionType)
            {
                case RoadSectionTypes.Offset:
                    result = new VMRoadNodeOffset(node as RoadNodeOffset,this);
                    break;
                case RoadSectionTypes.SmoothOffset:
                    result = new VMRoadNodeSmoothOffset(node as RoadNodeSmoothOffset,this);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Delete a road shape node
        /// </summary>
        /// <param name="node"></param>
        public void DeleteNode(VMRoadNode node)
        {
            // Nodes is not touched here. The wrapper goes away when the data collection reports
            // the removal and the Remove branch of the handler disposes it.
            EncapsulatedObject.DeleteNode(node.EncapsulatedObject);
        }

        /// <summary>
        /// A position change can move both coordinates, so S and D are raised every time, followed
        /// by whatever name the data event carried.
        /// </summary>
        private void EncapsulatedObject_PositionChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent("S");
            FirePropertyChangedEvent("D");
            FirePropertyChangedEvent(e.PropertyName);
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Insert node after a road shape node
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public VMRoadNode InsertNode(VMRoadNode node)
        {
            // IndexOf gives -1 for a node not in Nodes, and that -1 is passed to InsertAfter
            // unchanged. The returned data node is then matched to its wrapper the same way
            // ChangeNodeType does it.
            INode dataNode = EncapsulatedObject.InsertAfter(Nodes.IndexOf(node));
            if(dataNode != null)
            {
                return Nodes.Single(item => item.EncapsulatedObject == dataNode);
            }

            return null;
        }

        /// <summary>
        /// Move the road shape by delta S and delta D
        /// </summary>
        /// <param name="deltaS"></param>
        /// <param name="deltaD"></param>
        public void MoveShape(double deltaS, double deltaD)
        {
            // Both deltas go to the data shape in one call. For example, deltaS 2 and deltaD -0.5
            // ask for a shift of 2 m along S and 0.5 m toward negative D.
            EncapsulatedObject.MoveShape(deltaS, deltaD);
        }

        /// <summary>
        /// Mirrors each change of the data node collection into Nodes by index, which holds only
        /// while Nodes lists wrappers in the same order as the data collection.
        /// </summary>
        private void Nodes_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (e.NewItems.Count > 0)
                        {
                            // Each new item is inserted at the same NewStartingIndex. With items A
                            // then B reported at index 3, B ends at 3 and A at 4.
                            foreach (RoadNode node in e.NewItems)
                            {
                                Nodes.Insert(e.NewStartingIndex, CreateWrapper(node));
                            }
                        }
                        break;
                    }

                case NotifyCollectionChangedAction.Move:
                    {
                        // Moves a single wrapper using the indices from the event as they are.
                        Nodes.Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                    }

                case NotifyCollectionChangedAction.Replace:
                    {
                        if (e.OldItems.Count > 0)
                        {
                            // Each old data node is matched to its wrapper by reference, and that
                            // wrapper is disposed and removed. A node with no wrapper is skipped.
                            foreach (RoadNode node in e.OldItems)
                            {
                                VMRoadNode tempVmNode = null;
                                foreach (var vmNode in Nodes)
                                {
                                    if (vmNode.EncapsulatedObject == node)
                                    {
                                        tempVmNode = vmNode;
                                        break;
                                    }
                                }

                                if (tempVmNode != null)
                                {
                                    tempVmNode.Dispose();
                                    Nodes.Remove(tempVmNode);
                                }
                            }
                        }

                        // Wrappers for the replacing nodes are inserted at NewStartingIndex, after
                        // the old ones have been removed.
                        if (e.NewItems.Count > 0)
                        {
                            foreach (RoadNode node in e.NewItems)
                            {
                                Nodes.Insert(e.NewStartingIndex, CreateWrapper(node));
                            }
                        }
                        break;
                    }

                case NotifyCollectionChangedAction.Reset:
                    {
                        // A Reset event carries no item lists, so every wrapper is disposed and
                        // the whole list is rebuilt from the shape's current nodes.
                        foreach (VMRoadNode vmNode in Nodes)
                        {
                            vmNode.Dispose();
                        }

                        Nodes.Clear();

                        foreach (RoadNode node in EncapsulatedObject.ReadOnlyNodes)
                        {
                            Nodes.Add(CreateWrapper(node));
                        }
                        break;
                    }

                case NotifyCollectionChangedAction.Remove:
                    {
                        // Same lookup as in Replace: each removed data node's wrapper is found by
                        // reference, disposed and taken out of Nodes.
                        if (e.OldItems.Count > 0)
                        {
                            foreach (RoadNode node in e.OldItems)
                            {
                                VMRoadNode tempVmNode = null;
                                foreach (var vmNode in Nodes)
                                {
                                    if (vmNode.EncapsulatedObject == node)
                                    {
                                        tempVmNode = vmNode;
                                        break;
                                    }
                                }

                                if (tempVmNode != null)
                                {
                                    tempVmNode.Dispose();
                                    Nodes.Remove(tempVmNode);
                                }
                            }
                        }
                        break;
                    }
            }

            // Raised after every action type, because the node count that CanNodesBeRemoved reads
            // may have changed.
            FirePropertyChangedEvent(nameof(CanNodesBeRemoved));
        }

        public void ExportMATFile(string filepath)
        {
            // Writes the wrapped data shape, not the wrapper, to the MAT file at filepath.
            ShapeExporter exporter = new ShapeExporter();
            exporter.ExportMatFile(filepath, EncapsulatedObject);
        }

        public static VMRoadShape ImportMATFile(string filepath, out bool changedNetworkType)
        {
            ShapeImporter importer = new ShapeImporter();
            // The import always asks for the Urban network type. The out flag comes straight from
            // the importer, and a non-null result is cast to RoadShape, which throws if it is some
            // other shape type.
            var temp = importer.ImportMatFile(filepath, RoadNetworkTypes.Urban, out changedNetworkType);
            if (temp is null)
            {
                return null;
            }
            return new VMRoadShape((RoadShape)temp);
        }

        #endregion
    }
    #endregion

    #region VMRoadTextureMap Class

    /// <summary>
    /// ViewModel of a road texture map
    /// </summary>
    [Serializable]
    public class VMRoadTextureMap : VMRoadSurface
    {
        /// <summary>
        /// The wrapped map. It is also returned as the base Map through EncapsulatedObject and used
        /// by GetType.
        /// </summary>
        private readonly TextureMap<RoadMapPoint> encapsulatedObject;
        /// <summary>
        /// One selector instance serves for the wrapper's whole life; the Texture property hands
        /// out this same object every time.
        /// </summary>
        private readonly VMImageSelector textureSelector = new VMImageSelector();

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="textureMap"></param>
        public VMRoadTextureMap(TextureMap<RoadMapPoint> textureMap) : base(textureMap)
        {
            // Must be assigned before InitializeTextureSelector runs, because that method reads
            // the current texture from it.
            encapsulatedObject = textureMap;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;

            InitializeTextureSelector();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Exposes the texture map under the base Map type that VMRoadSurface works with.
        /// </summary>
        internal override Map<RoadMapPoint> EncapsulatedObject => encapsulatedObject;

        /// <summary>
        /// Group of the road texture map
        /// </summary>
        public override string Group => Properties.Resources.Label_SurfaceGroup_Texture;

        #region RoadMap

        /// <summary>
        /// ReadOnly(false) marks Length as editable in the grid.
        /// </summary>
        [LocalizedCategory("XGrid_TextureMapCategory")]
        [ReadOnly(false)]
        [HelpID(528482789)]
        public override double Length
        {
            get { return encapsulatedObject.Length; }
            set { encapsulatedObject.Length = value; }
        }
        /// <summary>
        /// Name of type of road texture map
        /// </summary>
        public override string MapType
        {
            get { return Properties.Resources.Surface_Type_TextureMap; }
        }

        /// <summary>
        /// Name is read from and written to the data map directly.
        /// </summary>
        [LocalizedCategory("XGrid_TextureMapCategory")]
        [HelpID(503316485)]
        public override string Name
        {
            get { return encapsulatedObject.Name; }
            set { encapsulatedObject.Name = value; }
        }
        #endregion

        /// <summary>
        /// Selector for texture image
        /// </summary>
        [LocalizedCategory("XGrid_TextureMapCategory")]
        [LocalizedDescription("XGrid_TextureMapTextureDescription")]
        [LocalizedDisplayName("XGrid_TextureMapTexture")]
        [AllowAliasSupport(true)]
        [SortOrder(10)]
        [HelpID(528482621)]
        public VMImageSelector Texture
        {
            // Each read first copies the map's current texture into the selector, so the grid also
            // shows changes made elsewhere.
            get
            {
                textureSelector.SelectedItem = (int)encapsulatedObject.Texture;
                return textureSelector;
            }
            // The incoming value is not read. The texture stored is the shared selector's
            // SelectedItem, so what is kept is the state of the object returned by the getter.
            set
            {
                encapsulatedObject.Texture = (TextureType)textureSelector.SelectedItem;
            }
        }

        /// <summary>
        /// Type of the encapsulated road texture map
        /// </summary>
        [LocalizedCategory("XGrid_TextureMapCategory")]
        [HelpID(528482790)]
        public override MapTypes Type => MapTypes.Texture;

        /// <summary>
        /// Width of a texture map
        /// </summary>
        [LocalizedCategory("XGrid_TextureMapCategory")]
        [ReadOnly(false)]
        [HelpID(528482791)]
        public override double Width
        {
            get { return encapsulatedObject.Width; }
            set { encapsulatedObject.Width = value; }
        }

        /// <summary>
        /// Orientation passes straight through to the data map.
        /// </summary>
        [LocalizedCategory("XGrid_TextureMapCategory")]
        [LocalizedDescription("XGrid_TextureMapOrientationDescription")]
        [LocalizedDisplayName("XGrid_TextureMapOrientation")]
        [SortOrder(5)]
        [HelpID(528482622)]
        public TextureMapOrientationTypes Orientation
        {
            get { return encapsulatedObject.Orientation; }
            set { encapsulatedObject.Orientation = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Create a texture map
        /// </summary>
        /// <returns></returns>
        public static VMRoadTextureMap Create()
        {
            // Wraps a new, default texture map.
            var roadPolynomial = new TextureMap<RoadMapPoint>();
            return new VMRoadTextureMap(roadPolynomial);
        }

        /// <summary>
        /// tell the wrapper and data objects to clean up references (or eventhandlers).
        /// </summary>
        public override void Dispose()
        {
            // Disposes the selector, detaches the handler and only then lets the base class clean
            // up.
            textureSelector?.Dispose();

            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Re-raises each data-side change under the same property name.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Overrides the FilterModify method to update the attributes and generate the correct property description
        /// </summary>
        /// <param name="originalPropertydescriptor">OriginalPropertydescriptor</param>
        /// <returns>Property descriptor</returns>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // A null descriptor is returned as is.
            if (originalPropertydescriptor == null)
            {
                return originalPropertydescriptor;
            }

            // Only RelativeStartPoint gets the texture-map category added on top of its own
            // attributes; every other descriptor goes to the base filter.
            if (originalPropertydescriptor.Name.Equals("RelativeStartPoint"))
            {
                AddAttributePropertyDescriptor pd =
                    new AddAttributePropertyDescriptor(originalPropertydescriptor);
                pd.AddAttribute(new LocalizedCategoryAttribute("XGrid_TextureMapCategory"));
                return pd;
            }

            return base.FilterModify(originalPropertydescriptor);
        }

        /// <summary>
        /// Overrides the base class's GetType so that callers of this wrapper's GetType get the
        /// runtime type of the wrapped map, not of this view model.
        /// </summary>
        public override Type GetType()
        {
            return encapsulatedObject.GetType();
        }

        private void InitializeTextureSelector()
        {
            // The selector starts on the current texture and lists four image groups in this
            // order: Arrows, Misc, Markings, Traits.
            textureSelector.SelectedItem = (int)encapsulatedObject.Texture;
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Arrows));
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Misc));
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Markings));
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Traits));
        }
        #endregion
    }
    #endregion

    #region VMAllowedManeuver Class

    /// <summary>
    /// ViewModel of an allowed maneuver for a lane link
    /// </summary>
    [Editor(typeof(XGrid.AllowedManeuverTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [System.ComponentModel.TypeConverter(typeof(XGrid.AllowedManeuverTypeConverter))]
    public class VMAllowedManeuver
    {
        #region Properties
        /// <summary>
        /// The lane link whose maneuver flags are shown and edited.
        /// </summary>
        public ILaneLink EncapsulatedObject { get; }

        /// <summary>
        /// Read and write go straight to the lane link's flag value.
        /// </summary>
        public AllowedManeuverType AllowedManeuver
        {
            get { return EncapsulatedObject.AllowedManeuver; }
            set { EncapsulatedObject.AllowedManeuver = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="encapsulatedObject">Lane link to encapsulate</param>
        public VMAllowedManeuver(ILaneLink encapsulatedObject)
        {
            EncapsulatedObject = encapsulatedObject;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the lane link's own bool result for adding the flag.
        /// </summary>
        public bool AddAllowedManeuver(AllowedManeuverType maneuver)
        {
            return EncapsulatedObject.AddAllowedManeuver(maneuver);
        }
        /// <summary>
        /// Returns the lane link's own bool result for removing the flag.
        /// </summary>
        public bool RemoveAllowedManeuver(AllowedManeuverType maneuver)
        {
            return EncapsulatedObject.RemoveAllowedManeuver(maneuver);
        }
        
        public override string ToString()
        {
            // Undefined is shown as its own display value instead of as a count.
            if(EncapsulatedObject.AllowedManeuver == AllowedManeuverType.Undefined)
            {
                return AllowedManeuverType.Undefined.GetEnumDisplayValue();
            }
            else
            {
                // Every enum member except Undefined that is contained in the current value is
                // counted. One match shows that member's display value; two matches, for example,
                // give "2 maneuvers selected".
                IEnumerable<AllowedManeuverType> types = System.Enum.GetValues(typeof(AllowedManeuverType)).Cast<AllowedManeuverType>();
                IEnumerable<AllowedManeuverType> selTypes = types.Where(type => (type != AllowedManeuverType.Undefined) && EncapsulatedObject.AllowedManeuver.HasFlag(type));
                int selCount = selTypes.Count();
                if(selCount == 1)
                {
                    return selTypes.First().GetEnumDisplayValue();
                }
                else
                {
                    return $"{selCount} maneuvers selected";
                }
            }
        }
        #endregion
    }
    #endregion

    #region VMAppendableItem Class

    /// <summary>
    /// ViewModel of an appendable item
    /// </summary>
    [Serializable]
    public abstract class VMAppendableItem : VMPropertyReferenceContainer
    {
        /// <summary>
        /// Passes the wrapped container to the base; subclasses supply Index, Length, Name and S.
        /// </summary>
        protected VMAppendableItem(IPropertyReferenceContainer encapsulatedObject) : base(encapsulatedObject)
        {
        }


        #region Properties
        /// <summary>
        /// Index of the appendable item
        /// </summary>
        public abstract int Index { get; }

        /// <summary>
        /// Length of the appendable item
        /// </summary>
        public abstract double Length { get; set; }

        /// <summary>
        /// Name of the appendable item
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// S-Coordinate of the appendable item
        /// </summary>
        public abstract double S { get; }
        #endregion
    }
    #endregion
}

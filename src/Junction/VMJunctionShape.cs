/*
 * Wraps a junction shape data object as a view model for the property grid and keeps an observable
 * list of node wrappers in step with the data object's node collection. The constructor wraps the
 * existing nodes and then subscribes to change events on the data collection.
 * Nodes_CollectionChangedEvent then adds, moves, replaces or rebuilds wrappers to match, and
 * announces CanNodesBeRemoved again after each change. Position and property events from the data
 * object are forwarded as property change notifications, and Dispose detaches these subscriptions
 * and disposes the node wrappers. Static helpers move whole shapes through a stream serializer and
 * through MAT file import and export.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.IO;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    [Serializable]
    public class VMJunctionShape : VMShape
    {
        /// <summary>
        /// Asks the factory manager for a new serializer on every access, so no serializer instance
        /// is kept between Serialize and Deserialize calls.
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
        {
            get
            {
                return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create();
            }
        }

        /// <summary>
        /// Holds one wrapper per data node, in the same order as EncapsulatedObject.ReadOnlyNodes.
        /// Within this class it is filled by the constructor and afterwards changed only by
        /// Nodes_CollectionChangedEvent and Dispose.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMJunctionNode> Nodes { get; } = new ObservableCollection<VMJunctionNode>();

        public VMJunctionShape(JunctionShape shape)
            : base(shape)
        {
            EncapsulatedObject = shape;
            EncapsulatedObject.PositionChanged += EncapsulatedObject_PositionChanged;
            EncapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
            // Existing nodes are wrapped before the collection handler is attached, so the handler
            // only reacts to later changes. Each INode is cast to JunctionNode by the foreach
            // loop. The following as cast yields null, and the subscription then throws
            // NullReferenceException, if ReadOnlyNodes is not a
            // ReadOnlyObservableCollectionWithPublicEvents<INode>.
            foreach (JunctionNode node in EncapsulatedObject.ReadOnlyNodes)
            {
                Nodes.Add(CreateWrapper(node));
            }

            (EncapsulatedObject.ReadOnlyNodes as ReadOnlyObservableCollectionWithPublicEvents<INode>).CollectionChangedEvent += new NotifyCollectionChangedEventHandler(Nodes_CollectionChangedEvent);
            // Rotation and RelativeRotation both read and write the data object's Rotation; this
            // registers the RelativeRotation name against Rotation on that object.
            ExtendMapping("RelativeRotation", "Rotation", EncapsulatedObject);
        }

        [Browsable(false)]
        public bool CanNodesBeRemoved
        {
            // True only when there are three or more nodes: with 3 nodes deletion is allowed, with
            // 2 it is not. Nodes_CollectionChangedEvent raises a change for this property after
            // every collection update.
            get { return Nodes.Count > 2; }
        }

        internal JunctionShape EncapsulatedObject { get; }

        #region Public Properties

        [LocalizedCategory("XGrid_Category_JunctionNodeAbsolute", -2)]
        [LocalizedDescription("XGrid_JunctionShape_RotationDescription")]
        [LocalizedDisplayName("XGrid_JunctionShape_Rotation")]
        [SortOrder(30)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [Browsable(false)]
        [HelpID(528482647)]
        public double Rotation
        {
            get { return EncapsulatedObject.Rotation; }
            set { EncapsulatedObject.Rotation = value; }
        }

        [LocalizedCategory("XGrid_Category_JunctionNodeRelative", -3)]
        [LocalizedDescription("XGrid_JunctionShape_RotationDescription")]
        [LocalizedDisplayName("XGrid_JunctionShape_Rotation")]
        [SortOrder(30)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [Browsable(false)]
        [HelpID(528482648)]
        public double RelativeRotation
        {
            // Same value as Rotation; the two properties differ only in grid category and help ID,
            // and both are hidden from the grid.
            get { return EncapsulatedObject.Rotation; }
            set { EncapsulatedObject.Rotation = value; }
        }

        /// <summary>
        /// Absolute position in metres, shown with at most two decimals by its StringFormat, so
        /// 3.456 displays as 3.46.
        /// </summary>
        [LocalizedCategory("XGrid_Category_JunctionNodeAbsolute", -2)]
        [LocalizedDescription("XGrid_JunctionShape_XDescription")]
        [LocalizedDisplayName("XGrid_JunctionShape_X")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482649)]
        public double X
        {
            get { return EncapsulatedObject.X; }
            set
            {
                EncapsulatedObject.X = value;
            }
        }

        [LocalizedCategory("XGrid_Category_JunctionNodeAbsolute", -2)]
        [LocalizedDescription("XGrid_JunctionShape_YDescription")]
        [LocalizedDisplayName("XGrid_JunctionShape_Y")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482650)]
        public double Y
        {
            get { return EncapsulatedObject.Y; }
            set
            {
                EncapsulatedObject.Y = value;
            }
        }

        /// <summary>
        /// Relative counterparts of X and Y, read and written through the data object's RelativeX
        /// and RelativeY. They share display names with X and Y and are told apart by category.
        /// </summary>
        [LocalizedCategory("XGrid_Category_JunctionNodeRelative", -3)]
        [LocalizedDescription("XGrid_JunctionShape_XDescription")]
        [LocalizedDisplayName("XGrid_JunctionShape_X")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482651)]
        public double RelativeX
        {
            get { return EncapsulatedObject.RelativeX; }
            set
            {
                EncapsulatedObject.RelativeX = value;
            }
        }

        [LocalizedCategory("XGrid_Category_JunctionNodeRelative", -3)]
        [LocalizedDescription("XGrid_JunctionShape_YDescription")]
        [LocalizedDisplayName("XGrid_JunctionShape_Y")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482652)]
        public double RelativeY
        {
            get { return EncapsulatedObject.RelativeY; }
            set
            {
                EncapsulatedObject.RelativeY = value;
            }
        }

        #endregion

        #region methods

        #region serialization/deserialization...

        /// <summary>
        /// Returns null when the serializer yields no shape. Otherwise the new wrapper has
        /// subscribed to the deserialized shape, so it should be disposed to release those
        /// subscriptions.
        /// </summary>
        public static VMJunctionShape Deserialize(MemoryStream item)
        {
            JunctionShape network = SerializeHelper.Deserialize<JunctionShape>(item);
            return (network != null) ? new VMJunctionShape(network) : null;
        }

        /// <summary>
        /// Serializes only the data shape, not any wrapper state; a null item throws
        /// NullReferenceException.
        /// </summary>
        public static MemoryStream Serialize(VMJunctionShape item)
        {
            return SerializeHelper.Serialize(item.EncapsulatedObject);
        }
        #endregion

        /// <summary>
        /// Lets the data shape change the node's type, then returns the wrapper around the node the
        /// shape hands back. This requires the collection handler to have wrapped that node
        /// already. Single throws if no wrapper or more than one wrapper matches, and a null result
        /// from the data shape gives null.
        /// </summary>
        public VMJunctionNode ChangeNodeType(VMJunctionNode node, JunctionSectionTypes type)
        {
            INode dataNode = EncapsulatedObject.ChangeNodeType(node.EncapsulatedObject, type);
            return (dataNode != null)
                ? Nodes.Single(item => item.EncapsulatedObject == dataNode)
                : null;
        }

        /// <summary>
        /// Picks the wrapper class by section type: Straight gives VMJunctionNodeStraight, Spline
        /// gives VMJunctionNodeSpline, and any other type returns null. The as casts give null if
        /// the node's class does not match its SectionType.
        /// </summary>
        private VMJunctionNode CreateWrapper(JunctionNode node)
        {
            VMJunctionNode result = null;
            switch (node.SectionType)
            {
                case JunctionSectionTypes.Straight:
                    result = new VMJunctionNodeStraight(node as JunctionNodeStraight, this);
                    break;
                case JunctionSectionTypes.Spline:
                    result = new VMJunctionNodeSpline(node as JunctionNodeSpline, this);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Only asks the data shape to delete the node. Removal from Nodes happens in
        /// Nodes_CollectionChangedEvent if the data collection raises a Remove or Reset.
        /// </summary>
        public void DeleteNode(VMJunctionNode node)
        {
            EncapsulatedObject.DeleteNode(node.EncapsulatedObject);
        }

        /// <summary>
        /// Node wrappers are disposed before the list is cleared so each one releases its own
        /// subscriptions. The unsubscriptions use new delegate instances, which still remove the
        /// earlier handlers because delegates compare equal by target and method.
        /// </summary>
        public override void Dispose()
        {
            if (Nodes != null)
            {
                foreach (VMJunctionNode item in Nodes)
                {
                    item.Dispose();
                }
                Nodes.Clear();
            }

            if (EncapsulatedObject != null)
            {
                EncapsulatedObject.PositionChanged -= EncapsulatedObject_PositionChanged;
                EncapsulatedObject.PropertyChanged -= new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
                (EncapsulatedObject.ReadOnlyNodes as ReadOnlyObservableCollectionWithPublicEvents<INode>).CollectionChangedEvent -= new NotifyCollectionChangedEventHandler(Nodes_CollectionChangedEvent);
            }

            base.Dispose();
        }

        /// <summary>
        /// A position change can alter both the absolute and the relative coordinates, so all four
        /// coordinate properties are announced, followed by the name carried in the event.
        /// </summary>
        private void EncapsulatedObject_PositionChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(nameof(X));
            FirePropertyChangedEvent(nameof(Y));
            FirePropertyChangedEvent(nameof(RelativeX));
            FirePropertyChangedEvent(nameof(RelativeY));
            FirePropertyChangedEvent(e.PropertyName);
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// IndexOf gives the node's position in Nodes, which shares the data collection's order,
        /// and returns -1 if the node is not in this shape. As with ChangeNodeType, Single looks up
        /// the result among the wrappers the collection handler has created.
        /// </summary>
        public VMJunctionNode InsertNode(VMJunctionNode node)
        {
            INode dataNode = EncapsulatedObject.InsertAfter(Nodes.IndexOf(node));
            return (dataNode != null)
                ? Nodes.Single(item => item.EncapsulatedObject == dataNode)
                : null;
        }

        /// <summary>
        /// Mirrors each change of the data node collection onto Nodes, using the event's indices
        /// directly because both lists share the same order. Removed wrappers are disposed first.
        /// For one node added at index 2, a new wrapper is inserted at Nodes[2].
        /// </summary>
        private void Nodes_CollectionChangedEvent(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (e.NewItems.Count > 0)
                        {
                            foreach (JunctionNode newItem in e.NewItems)
                            {
                                Nodes.Insert(e.NewStartingIndex, CreateWrapper(newItem));
                            }
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Move:
                    {
                        Nodes.Move(e.OldStartingIndex, e.NewStartingIndex);
                        break;
                    }

                case NotifyCollectionChangedAction.Replace:
                    {
                        // Old wrappers are found by reference comparison with their data node,
                        // then disposed and removed; an old item with no wrapper is skipped.
                        // Wrappers for the new items then go in at NewStartingIndex.
                        if (e.OldItems.Count > 0)
                        {
                            foreach (JunctionNode oldItem in e.OldItems)
                            {
                                VMJunctionNode nodeToRemove = null;
                                foreach (VMJunctionNode node in Nodes)
                                {
                                    if (node.EncapsulatedObject == oldItem)
                                    {
                                        nodeToRemove = node;
                                        break;
                                    }
                                }
                                if (nodeToRemove != null)
                                {
                                    nodeToRemove.Dispose();
                                    Nodes.Remove(nodeToRemove);
                                }
                            }
                        }
                        if (e.NewItems.Count > 0)
                        {
                            foreach (JunctionNode newItem in e.NewItems)
                            {
                                Nodes.Insert(e.NewStartingIndex, CreateWrapper(newItem));
                            }
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Reset:
                    {
                        // Reset carries no item lists, so every wrapper is disposed and the list
                        // is rebuilt from the data object's current nodes.
                        foreach (VMJunctionNode node in Nodes)
                        {
                            node.Dispose();
                        }
                        Nodes.Clear();
                        foreach (JunctionNode node in EncapsulatedObject.ReadOnlyNodes)
                        {
                            Nodes.Add(CreateWrapper(node));
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Remove:
                    {
                        if (e.OldItems.Count > 0)
                        {
                            foreach (JunctionNode oldItem in e.OldItems)
                            {
                                VMJunctionNode nodeToRemove = null;
                                foreach (VMJunctionNode node in Nodes)
                                {
                                    if (node.EncapsulatedObject == oldItem)
                                    {
                                        nodeToRemove = node;
                                        break;
                                    }
                                }
                                if (nodeToRemove != null)
                                {
                                    nodeToRemove.Dispose();
                                    Nodes.Remove(nodeToRemove);
                                }
                            }
                        }

                        break;
                    }
            }
            // Any change may move the count across the three-node threshold, so the flag is
            // announced again after every action.
            FirePropertyChangedEvent(nameof(CanNodesBeRemoved));
        }

        /// <summary>
        /// Hands the data shape and the path to a new ShapeExporter, which writes the file.
        /// </summary>
        public void ExportMATFile(string filepath)
        {
            ShapeExporter exporter = new ShapeExporter();
            exporter.ExportMatFile(filepath, EncapsulatedObject);
        }

        /// <summary>
        /// Imports as RoadNetworkTypes.Ivx and passes on the importer's changedNetworkType flag. A
        /// null import returns null, and a result that is not a JunctionShape makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static VMJunctionShape ImportMATFile(string filepath, out bool changedNetworkType)
        {
            ShapeImporter importer = new ShapeImporter();

            IShape result = importer.ImportMatFile(filepath, RoadNetworkTypes.Ivx, out changedNetworkType);

            if (result == null)
            {
                return null;
            }
            var retVal = new VMJunctionShape((JunctionShape)result);
            return retVal;
        }

        #endregion methods
    }
}

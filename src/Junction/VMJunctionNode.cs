/*
 * View-model wrappers that expose a road junction node to a property grid. The abstract base keeps
 * the wrapped JunctionNode and its owning shape, shows the owner's description, ID, name and type
 * as read-only rows, and maps absolute and relative X/Y onto the node's position objects. When the
 * node's relative position changes, the base raises change notifications for all four coordinate
 * properties so the grid refreshes them together. The spline and straight subclasses relay their
 * node's own property changes and report its section type; the spline one also reacts to changes
 * in its owner's node collection and hides its angle rows on the last node. Each constructor
 * subscribes to events that the matching Dispose unsubscribes.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using RoadProxy = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using RoadProxyInterfaces = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    [Serializable]
    public abstract class VMJunctionNode : VMNode
    {
        /// <summary>
        /// The same node passed to the base VMNode constructor, held here as JunctionNode so the
        /// coordinate properties can reach AbsolutePosition and RelativePosition.
        /// </summary>
        private readonly RoadProxy.JunctionNode encapsulatedObject;

        #region Properties

        /// <summary>
        /// Settable so Dispose can clear it; the Owner* properties below dereference it without a
        /// null check, so it must be non-null whenever they are read.
        /// </summary>
        [Browsable(false)]
        public VMJunctionShape Owner { get; set; }

        /// <summary>
        /// Hidden from the grid; both subclasses return their node's section type here and discard
        /// any assigned value.
        /// </summary>
        [Browsable(false)]
        public abstract RoadProxyInterfaces.JunctionSectionTypes SectionType { get; set; }

        #region LocalizedProperties

        /// <summary>
        /// Read-only, grid-visible counterpart of SectionType; each subclass returns the same node
        /// value for both.
        /// </summary>
        [LocalizedCategory("XGrid_Category_JunctionNode")]
        [LocalizedDescription("XGrid_JunctionNode_SectionTypeForXGridDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_SectionTypeForXGrid")]
        [SortOrder(100)]
        [HelpID(528482657)]
        public abstract RoadProxyInterfaces.JunctionSectionTypes SectionTypeForXGrid { get; }

        [LocalizedCategory("XGrid_Category_Shape", 1)]
        [LocalizedDescription("XGrid_JunctionNode_OwnerDescriptionDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_OwnerDescription")]
        [SortOrder(95)]
        [HelpID(528482653)]
        public string OwnerDescription
        {
            // Read through Owner, so the value follows the shape the node belongs to, not the node
            // itself.
            get { return Owner.Description; }
        }

        [LocalizedCategory("XGrid_Category_Shape", 1)]
        [LocalizedDescription("XGrid_JunctionNode_OwnerIDDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_OwnerID")]
        [SortOrder(90)]
        [HelpID(528482654)]
        public int OwnerID
        {
            get { return Owner.ID; }
        }

        [LocalizedCategory("XGrid_Category_Shape", 1)]
        [LocalizedDescription("XGrid_JunctionNode_OwnerNameDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_OwnerName")]
        [SortOrder(100)]
        [HelpID(528482655)]
        public string OwnerName
        {
            get { return Owner.Name; }
        }

        [LocalizedCategory("XGrid_Category_Shape", 1)]
        [LocalizedDescription("XGrid_JunctionNode_OwnerTypeDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_OwnerType")]
        [SortOrder(80)]
        [HelpID(528482656)]
        public ShapeTypes OwnerType
        {
            get { return Owner.Type; }
        }

        [LocalizedCategory("XGrid_Category_JunctionNodeAbsolute", -1)]
        [LocalizedDescription("XGrid_JunctionNode_XDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_X")]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482658)]
        public double X
        {
            get { return encapsulatedObject.AbsolutePosition.ReadOnlyX; }
            set { encapsulatedObject.AbsolutePosition.X = value; }
        }

        [LocalizedCategory("XGrid_Category_JunctionNodeAbsolute", -1)]
        [LocalizedDescription("XGrid_JunctionNode_YDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_Y")]
        [SortOrder(80)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482659)]
        public double Y
        {
            get { return encapsulatedObject.AbsolutePosition.ReadOnlyY; }
            set { encapsulatedObject.AbsolutePosition.Y = value; }
        }

        /// <summary>
        /// Edits the node's RelativePosition directly; the constructor's ExtendMapping call ties
        /// this grid name to the X member of that same position object.
        /// </summary>
        [LocalizedCategory("XGrid_Category_JunctionNodeRelative", -2)]
        [LocalizedDescription("XGrid_JunctionNode_XDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_X")]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482660)]
        public double RelativeX
        {
            get { return encapsulatedObject.RelativePosition.X; }
            set { encapsulatedObject.RelativePosition.X = value; }
        }

        [LocalizedCategory("XGrid_Category_JunctionNodeRelative", -2)]
        [LocalizedDescription("XGrid_JunctionNode_YDescription")]
        [LocalizedDisplayName("XGrid_JunctionNode_Y")]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482661)]
        public double RelativeY
        {
            get { return encapsulatedObject.RelativePosition.Y; }
            set { encapsulatedObject.RelativePosition.Y = value; }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// The handler attached here is what keeps the absolute and relative rows in step; Dispose
        /// detaches it again. ExtendMapping receives the grid name, the member name on
        /// RelativePosition and that object, for RelativeX and RelativeY.
        /// </summary>
        public VMJunctionNode(RoadProxy.JunctionNode node, VMJunctionShape owner) : base(node)
        {
            encapsulatedObject = node;
            encapsulatedObject.RelativePositionChanged += EncapsulatedObject_RelativePositionChanged;
            Owner = owner;

            ExtendMapping("RelativeX", "X", encapsulatedObject?.RelativePosition);
            ExtendMapping("RelativeY", "Y", encapsulatedObject?.RelativePosition);
        }

        #endregion

        #region Overrides of VMElement

        /// <summary>
        /// Detaches the relative-position handler and clears Owner before the base cleanup;
        /// subclasses detach their own handlers first and then call this.
        /// </summary>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                encapsulatedObject.RelativePositionChanged -= EncapsulatedObject_RelativePositionChanged;
            }

            Owner = null;

            base.Dispose();
        }

        #endregion

        #region Protected Overrides of VMNode

        /// <summary>
        /// For the absolute X and Y rows this returns before base runs, so base adds nothing for
        /// them; every other name, and a null name (whose comparisons yield false), goes through
        /// base.
        /// </summary>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {
            if (propertyName?.Equals("X") == true || propertyName?.Equals("Y") == true)
                return;
            base.ModifyContextMenuItems(items, propertyName);
        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// The event arguments are ignored: any relative change is reported under both absolute and
        /// both relative names, so all four rows refresh.
        /// </summary>
        private void EncapsulatedObject_RelativePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent("X");
            FirePropertyChangedEvent("Y");
            FirePropertyChangedEvent("RelativeX");
            FirePropertyChangedEvent("RelativeY");
        }

        #endregion
    }

    [Serializable]
    public class VMJunctionNodeSpline : VMJunctionNode
    {
        #region Fields

        /// <summary>
        /// Same node as the base field, held as JunctionNodeSpline for StartAngle, Tangent,
        /// IsLastNode and the node's own Owner.
        /// </summary>
        private readonly RoadProxy.JunctionNodeSpline encapsulatedObject;

        #endregion

        #region Constructor

        /// <summary>
        /// Subscribes to the node's property changes and to the Nodes collection of the node's
        /// Owner, which is the proxy-side owner and not the VMJunctionShape passed in; that Owner
        /// must be non-null here, while Dispose only detaches when it is still non-null.
        /// </summary>
        public VMJunctionNodeSpline(RoadProxy.JunctionNodeSpline node, VMJunctionShape owner) : base(node, owner)
        {
            encapsulatedObject = node;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            encapsulatedObject.Owner.Nodes.CollectionChanged += NodesOnCollectionChanged;
        }

        #endregion

        #region Events

        /// <summary>
        /// Fires for every kind of collection change without inspecting the arguments, so this node
        /// reports an object change even when a different node was added or removed.
        /// </summary>
        private void NodesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            FireObjectChangedEvent();
        }

        #endregion

        #region Overrides of VMNode

        /// <summary>
        /// The setter is empty: assignments are discarded and reads always come from the node.
        /// </summary>
        public override RoadProxyInterfaces.JunctionSectionTypes SectionType 
        {
            get { return encapsulatedObject.SectionType; }
            set
            {
            }
        }

        #endregion

        #region Properties

        #region LocalizedProperties

        public override RoadProxyInterfaces.JunctionSectionTypes SectionTypeForXGrid
        {
            get { return encapsulatedObject.SectionType; }
        }

        /// <summary>
        /// Degrees, shown with at most two decimals; writes go straight to the node, whose
        /// PropertyChanged then refreshes the row.
        /// </summary>
        [LocalizedCategory("XGrid_Category_JunctionNode")]
        [LocalizedDescription("XGrid_JunctionNodeSpline_StartAngleDescription")]
        [LocalizedDisplayName("XGrid_JunctionNodeSpline_StartAngle")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482662)]
        public double StartAngle
        {
            get { return encapsulatedObject.StartAngle; }
            set { encapsulatedObject.StartAngle = value; }
        }

        [LocalizedCategory("XGrid_Category_JunctionNode")]
        [LocalizedDescription("XGrid_JunctionNodeSpline_TangentDescription")]
        [LocalizedDisplayName("XGrid_JunctionNodeSpline_Tangent")]
        [SortOrder(45)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482663)]
        public double Tangent
        {
            get { return encapsulatedObject.Tangent; }
            set { encapsulatedObject.Tangent = value; }
        }

        #endregion

        #endregion

        #region Overrides of VMFacade

        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
                if (encapsulatedObject.Owner != null)
                {
                    encapsulatedObject.Owner.Nodes.CollectionChanged -= NodesOnCollectionChanged;
                }
            }

            base.Dispose();
        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// The node's property name is forwarded unchanged, so a grid row only refreshes when its
        /// property name matches the node's, as StartAngle and Tangent do.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion

        #region Overrides of VMElement

        /// <summary>
        /// Returns null instead of calling base for the StartAngle and Tangent descriptors when the
        /// node is the last one. For example, with three nodes, only the third gets null for those
        /// two rows; a null descriptor and all other names go to base.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor propertyDescriptor)
        {
            if (propertyDescriptor != null)
            {
                if (propertyDescriptor.Name.Equals("StartAngle") || propertyDescriptor.Name.Equals("Tangent"))
                {
                    if (encapsulatedObject.IsLastNode)
                        return null;
                }
            }

            return base.FilterModify(propertyDescriptor);
        }

        #endregion
    }

    [Serializable]
    public class VMJunctionNodeStraight : VMJunctionNode
    {
        #region Fields

        private readonly RoadProxy.JunctionNodeStraight encapsulatedObject;

        #endregion

        #region Constructor

        public VMJunctionNodeStraight(RoadProxy.JunctionNodeStraight node, VMJunctionShape owner) : base(node, owner)
        {
            encapsulatedObject = node;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        #endregion

        #region Overrides of VMNode

        /// <summary>
        /// Same as the spline variant: the assigned value is discarded and the node's section type
        /// is returned.
        /// </summary>
        public override RoadProxyInterfaces.JunctionSectionTypes SectionType
        {
            get { return encapsulatedObject.SectionType; }
            set
            {
            }
        }

        #endregion

        #region Overrides of VMJunctionNode

        public override RoadProxyInterfaces.JunctionSectionTypes SectionTypeForXGrid
        {
            get { return encapsulatedObject.SectionType; }
        }

        #endregion

        #region Overrides of VMFacade

        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// Relays the straight node's property changes under the same names, with no extra
        /// coordinate notifications beyond those the base raises.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion
    }
}

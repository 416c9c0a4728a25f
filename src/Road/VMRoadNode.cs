namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    using System;
    using System.ComponentModel;

    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
    using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
    using torneTec.Visualization;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

    using torneTec.Visualization.PropertyGrid;

    /// <summary>
    /// Provides a view model for the road nodes.
    /// </summary>
    [Serializable]
    public abstract class VMRoadNode : VMNode
    {
        #region Fields
        /// <summary>
        /// The encapsulated road node.
        /// </summary>
        private RoadNode encapsulatedObject;
        #endregion

        #region  Properties
        /// <summary>
        /// Gets or sets the section type of the node.
        /// </summary>
        /// <value>
        /// The section type.
        /// </value>
        [Browsable(false)]
        public abstract RoadSectionTypes SectionType { get; set; }

        /// <summary>
        /// Gets the distance d of the node.
        /// </summary>
        /// <value>
        /// The distance d.
        /// </value>
        [LocalizedCategory("XGrid_Category_RoadNode")]
        [LocalizedDescription("XGrid_RoadNode_DDescription")]
        [LocalizedDisplayName("XGrid_RoadNode_D")]
        [SortOrder(80)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482700)]
        public double D
        {
            // D reads and writes the Y component of the node's relative position, so D and S share
            // one position object with the model.
            get
            {
                return encapsulatedObject.RelativePosition.Y;
            }
            set
            {
                encapsulatedObject.RelativePosition.Y = value;
            }
        }

        /// <summary>
        /// Gets the section type of the node shown in XGrid.
        /// </summary>
        /// <value>
        /// The section type for XGrid.
        /// </value>
        [LocalizedCategory("XGrid_Category_RoadNode")]
        [LocalizedDescription("XGrid_RoadNode_SectionTypeForXGridDescription")]
        [LocalizedDisplayName("XGrid_RoadNode_SectionTypeForXGrid")]
        [SortOrder(100)]
        [HelpID(528482706)]
        public abstract RoadSectionTypes SectionTypeForXGrid { get; }

        /// <summary>
        /// Gets or sets the owner.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        [Browsable(false)]
        public VMRoadShape Owner { get; set; }

        /// <summary>
        /// Gets the description of the owner.
        /// </summary>
        /// <value>
        /// The description of the owner.
        /// </value>
        [LocalizedCategory("XGrid_Category_Shape", 1)]
        [LocalizedDescription("XGrid_RoadNode_OwnerDescriptionDescription")]
        [LocalizedDisplayName("XGrid_RoadNode_OwnerDescription")]
        [SortOrder(95)]
        [HelpID(528482701)]
        public string OwnerDescription => Owner.Description;

        /// <summary>
        /// Gets the identifier of the owner.
        /// </summary>
        /// <value>
        /// The identifier of the owner.
        /// </value>
        [LocalizedCategory("XGrid_Category_Shape", 1)]
        [LocalizedDescription("XGrid_RoadNode_OwnerIDDescription")]
        [LocalizedDisplayName("XGrid_RoadNode_OwnerID")]
        [SortOrder(90)]
        [HelpID(528482702)]
        public int OwnerID => Owner.ID;

        /// <summary>
        /// Gets the name of the owner.
        /// </summary>
        /// <value>
        /// The name of the owner.
        /// </value>
        [LocalizedCategory("XGrid_Category_Shape", 1)]
        [LocalizedDescription("XGrid_RoadNode_OwnerNameDescription")]
        [LocalizedDisplayName("XGrid_RoadNode_OwnerName")]
        [SortOrder(100)]
        [HelpID(528482703)]
        public string OwnerName => Owner.Name;

        /// <summary>
        /// Gets the type of the owner.
        /// </summary>
        /// <value>
        /// The type of the owner.
        /// </value>
        [LocalizedCategory("XGrid_Category_Shape", 1)]
        [LocalizedDescription("XGrid_RoadNode_OwnerTypeDescription")]
        [LocalizedDisplayName("XGrid_RoadNode_OwnerType")]
        [SortOrder(80)]
        [HelpID(528482704)]
        public ShapeTypes OwnerType => Owner.Type;

        /// <summary>
        /// Gets the distance s of the node.
        /// </summary>
        /// <value>
        /// The distance s.
        /// </value>
        [LocalizedCategory("XGrid_Category_RoadNode")]
        [LocalizedDescription("XGrid_RoadNode_SDescription")]
        [LocalizedDisplayName("XGrid_RoadNode_S")]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482705)]
        public double S
        {
            // S is the X component of the same relative position whose Y component D uses.
            get
            {
                return encapsulatedObject.RelativePosition.X;
            }
            set
            {
                encapsulatedObject.RelativePosition.X = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadNode"/> class.
        /// </summary>
        /// <param name="node">The encapsulated object.</param>
        /// <param name="owner">The owner of the node.</param>
        public VMRoadNode(RoadNode node, VMRoadShape owner) : base(node)
        {
            // Dispose must undo the subscription below; otherwise the model node's event list
            // keeps this view model reachable.
            encapsulatedObject = node;
            encapsulatedObject.RelativePositionChanged += EncapsulatedObject_RelativePositionChanged;

            // OwnerDescription, OwnerID, OwnerName and OwnerType dereference Owner without a
            // check, so Owner must be non-null whenever the grid reads them.
            this.Owner = owner;

            // Registers the view-model names S and D against X and Y of the relative position,
            // matching the accessors of S and D above.
            ExtendMapping("S", "X", encapsulatedObject?.RelativePosition);
            ExtendMapping("D", "Y", encapsulatedObject?.RelativePosition);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Handles the RelativePositionChanged event of the EncapsulatedObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void EncapsulatedObject_RelativePositionChanged(object sender, PropertyChangedEventArgs e)
        {
            // The event arguments are not inspected, so any change to the relative position raises
            // both D and S, even when only one component moved.
            FirePropertyChangedEvent("D");
            FirePropertyChangedEvent("S");
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            // Unsubscribes before base.Dispose so no position change reaches this view model
            // during or after disposal.
            if (encapsulatedObject != null)
            {
                encapsulatedObject.RelativePositionChanged -= EncapsulatedObject_RelativePositionChanged;
            }

            // From here on the Owner-derived properties throw a NullReferenceException, so a
            // disposed node must not be shown in the grid.
            Owner = null;

            base.Dispose();
        }
        #endregion
    }

    /// <summary>
    /// Provides a view model for offset road nodes.
    /// </summary>
    [Serializable]
    public class VMRoadNodeOffset : VMRoadNode
    {
        #region Fields
        /// <summary>
        /// The encapsulated road node.
        /// </summary>
        private RoadNodeOffset encapsulatedObject;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the section type of the node.
        /// </summary>
        /// <value>
        /// The section type.
        /// </value>
        public override RoadSectionTypes SectionType
        {
            // The section type is always read from the encapsulated node. The setter discards the
            // value, so assigning SectionType leaves it unchanged.
            get { return encapsulatedObject.SectionType; }
            set { }
        }

        /// <summary>
        /// Gets the section type of the node shown in XGrid.
        /// </summary>
        /// <value>
        /// The section type for X grid.
        /// </value>
        public override RoadSectionTypes SectionTypeForXGrid
        {
            // Shows the same value as SectionType.
            get { return encapsulatedObject.SectionType; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadNodeOffset"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="owner">The owning road object.</param>
        public VMRoadNodeOffset(RoadNodeOffset node, VMRoadShape owner)
            : base(node, owner)
        {
            // Holds the same node as the base class field, typed as RoadNodeOffset so that
            // SectionType can be read. The base constructor has already subscribed to
            // RelativePositionChanged before this line runs.
            encapsulatedObject = node;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                // Removes this class's handler first. base.Dispose then removes the
                // relative-position handler and clears Owner.
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Handles the PropertyChanged event of the EncapsulatedObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model property names are forwarded unchanged, so a grid property refreshes only when
            // its name equals the name the model raises.
            FirePropertyChangedEvent(e.PropertyName);
        }
    }

    /// <summary>
    /// Provides a view model for smooth offset road nodes.
    /// </summary>
    [Serializable]
    public class VMRoadNodeSmoothOffset : VMRoadNode
    {
        #region Fields
        /// <summary>
        /// The encapsulated road node.
        /// </summary>
        private RoadNodeSmoothOffset encapsulatedObject;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the section type of the node.
        /// </summary>
        /// <value>
        /// The section type.
        /// </value>
        public override RoadSectionTypes SectionType
        {
            // As in VMRoadNodeOffset, the value comes from the node and assignments are dropped.
            get { return encapsulatedObject.SectionType; }
            set { }
        }

        /// <summary>
        /// Gets the section type of the node, shown in XGrid.
        /// </summary>
        /// <value>
        /// The section type for X grid.
        /// </value>
        public override RoadSectionTypes SectionTypeForXGrid
        {
            get { return encapsulatedObject.SectionType; }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadNodeSmoothOffset"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="owner">The owning road object.</param>
        public VMRoadNodeSmoothOffset(RoadNodeSmoothOffset node, VMRoadShape owner)
            : base(node, owner)
        {
            // A typed reference to the same node passed to the base constructor, kept so that
            // SectionType can be read.
            encapsulatedObject = node;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                // Removes this class's handler before base.Dispose removes the position handler
                // and clears Owner.
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Handles the PropertyChanged event of the EncapsulatedObject control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Model property names pass through unchanged.
            FirePropertyChangedEvent(e.PropertyName);
        }
    }
}

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    using System;
    using System.ComponentModel;
    using System.IO;

    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
    using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid;
    using torneTec.Visualization.PropertyGrid.ContextMenu;

    /// <summary>
    /// Provides a road object view model.
    /// </summary>
    [Serializable]
    public class VMRoadObject : VMRoadNetworkObject
    {
        #region Fields
        /// <summary>
        /// The road object.
        /// </summary>
        private RoadObject encapsulatedObject;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the serialization helper.
        /// </summary>
        /// <value>
        /// The serialization helper.
        /// </value>
        private static IXmlDataContractSerializer SerializeHelper => FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create();

        /// <summary>
        /// Gets or sets a value indicating whether to enable the absolute coordinates.
        /// </summary>
        /// <value>
        /// <c>true</c> if to enable the absolute coordinates; otherwise, <c>false</c>.
        /// </value>
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -2)]
        [LocalizedDisplayName("XGrid_RoadObject_EnableAbsoluteCoordinates")]
        [LocalizedDescription("XGrid_RoadObject_EnableAbsoluteCoordinatesDescription")]
        [HelpID(503316500)]
        public bool EnableAbsoluteCoordinates
        {
            // Switches the grid between two groups. The absolute group (X, Y, Z and AngleX/Y/Z) is
            // bound to true. The relative group (S, D, RelativeZ and the relative angles) is bound
            // to false. Only one group is offered at a time.
            get
            {
                return encapsulatedObject.EnableAbsoluteCoordinates;
            }
            set
            {
                encapsulatedObject.EnableAbsoluteCoordinates = value;
            }
        }

        /// <summary>
        /// Gets the absolute x-coordinate of the road object.
        /// </summary>
        /// <value>
        /// The absolute x-coordinate.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_XDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_X")]
        [HelpID(503316501)]
        public override double AbsoluteX
        {
            // AbsoluteX, AbsoluteY and AbsoluteZ wrap the model's X, Y and Z under different
            // names. For that reason the constructor registers these three names with
            // ExtendMapping.
            get
            {
                return encapsulatedObject.X;
            }
            set
            {
                encapsulatedObject.X = value;
            }
        }

        /// <summary>
        /// Gets the absolute y-coordinate of the road object.
        /// </summary>
        /// <value>
        /// The absolute y-coordinate.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_YDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_Y")]
        [HelpID(503316502)]
        public override double AbsoluteY
        {
            get
            {
                return encapsulatedObject.Y;
            }
            set
            {
                encapsulatedObject.Y = value;
            }
        }

        /// <summary>
        /// Gets the absolute z-coordinate of the road object.
        /// </summary>
        /// <value>
        /// The absolute z-coordinate.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_ZDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_Z")]
        [HelpID(503316509)]
        public override double AbsoluteZ
        {
            get
            {
                return encapsulatedObject.Z;
            }
            set
            {
                encapsulatedObject.Z = value;
            }
        }

        /// <summary>
        /// Gets the absolute rotation X of the road object.
        /// </summary>
        /// <value>
        /// The absolute rotation x.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_AngleXDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_AngleX")]
        [HelpID(503316510)]
        public override double AngleX
        {
            // The angle properties carry the same names as the model properties they wrap, so no
            // mapping is registered for them.
            get
            {
                return encapsulatedObject.AngleX;
            }
            set
            {
                encapsulatedObject.AngleX = value;
            }
        }

        /// <summary>
        /// Gets the absolute rotation Y of the road object.
        /// </summary>
        /// <value>
        /// The absolute rotation Y.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_AngleYDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_AngleY")]
        [HelpID(503316511)]
        public override double AngleY
        {
            get
            {
                return encapsulatedObject.AngleY;
            }
            set
            {
                encapsulatedObject.AngleY = value;
            }
        }

        /// <summary>
        /// Gets the absolute rotation Z of the road object.
        /// </summary>
        /// <value>
        /// The absolute rotation z.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", true)]
        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_AngleZDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_AngleZ")]
        [HelpID(503316512)]
        public override double AngleZ
        {
            get
            {
                return encapsulatedObject.AngleZ;
            }
            set
            {
                encapsulatedObject.AngleZ = value;
            }
        }

        /// <summary>
        /// Gets the relative rotation X of the road object.
        /// </summary>
        /// <value>
        /// The relative rotation x.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", false)]
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleXDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleX")]
        [HelpID(503316513)]
        public override double RelativeAngleX
        {
            get
            {
                return encapsulatedObject.RelativeAngleX;
            }
            set
            {
                encapsulatedObject.RelativeAngleX = value;
            }
        }

        /// <summary>
        /// Gets the relative rotation Y of the road object.
        /// </summary>
        /// <value>
        /// The relative rotation Y.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", false)]
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleYDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleY")]
        [HelpID(503316514)]
        public override double RelativeAngleY
        {
            get
            {
                return encapsulatedObject.RelativeAngleY;
            }
            set
            {
                encapsulatedObject.RelativeAngleY = value;
            }
        }

        /// <summary>
        /// Gets the relative rotation Z of the road object.
        /// </summary>
        /// <value>
        /// The relative rotation z.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", false)]
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadNetworkObject_AngleZDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_AngleZ")]
        [HelpID(503316515)]
        public override double RelativeAngleZ
        {
            get
            {
                return encapsulatedObject.RelativeAngleZ;
            }
            set
            {
                encapsulatedObject.RelativeAngleZ = value;
            }
        }

        /// <summary>
        /// Gets or sets the road object's distance relative to the reference line.
        /// </summary>
        /// <value>
        /// The distance relative to the reference line.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", false)]
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_DDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_D")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482624)]
        public double D
        {
            get
            {
                return encapsulatedObject.D;
            }
            set
            {
                encapsulatedObject.D = value;
            }
        }

        /// <summary>
        /// Gets the encapsulated road object.
        /// </summary>
        /// <value>
        /// The encapsulated road object.
        /// </value>
        internal RoadObject EncapsulatedObject => encapsulatedObject;

        /// <summary>
        /// Gets a value indicating whether the object is within the road.
        /// </summary>
        /// <value>
        /// <c>true</c> if the object is within the road; otherwise, <c>false</c>.
        /// </value>
        [Browsable(false)]
        public bool IsInRoad
        {
            get
            {
                // Half-open range [0, Road.Length). For a road 100 m long, S = 0 and S = 99.99
                // count as in the road, while S = 100 and any negative S do not. Road.Length is
                // read directly, so the object must belong to a road.
                return encapsulatedObject.S >= 0.0
                       && encapsulatedObject.S < encapsulatedObject.Road.Length;
            }
        }

        /// <summary>
        /// Gets or sets the road object's elevation relative to the reference line.
        /// </summary>
        /// <value>
        /// The road's elevation relative to the reference line.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", false)]
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_RelativeZDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_RelativeZ")]
        [SortOrder(30)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482625)]
        public double RelativeZ
        {
            get
            {
                return encapsulatedObject.RelativeZ;
            }
            set
            {
                encapsulatedObject.RelativeZ = value;
            }
        }

        /// <summary>
        /// Gets or sets the position in a road. Denotes the distance from the road's start node.
        /// </summary>
        /// <value>
        /// The position in a road.
        /// </value>
        [DependencyInvokeBinding("EnableAbsoluteCoordinates", false)]
        [LocalizedCategory("XGrid_Category_RelativePosition", -1)]
        [LocalizedDescription("XGrid_RoadObject_SDescription")]
        [LocalizedDisplayName("XGrid_RoadObject_S")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482626)]
        public double S
        {
            get
            {
                return encapsulatedObject.S;
            }
            set
            {
                encapsulatedObject.S = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use lane mapping.
        /// </summary>
        /// <value>
        /// <c>true</c> if use lane mapping; otherwise, <c>false</c>.
        /// </value>
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_UseLaneMappingDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_UseLaneMapping")]
        [SortOrder(72)]
        [HelpID(528482787)]
        public bool UseLaneMapping
        {
            // LaneMapping is only offered while this is true. It builds a new VMLaneMapping on
            // every read, so two reads never return the same instance.
            get
            {
                return encapsulatedObject.UseLaneMapping;
            }
            set
            {
                encapsulatedObject.UseLaneMapping = value;
            }
        }

        /// <summary>
        /// Gets the lane mapping of the road object.
        /// </summary>
        /// <value>
        /// The lane mapping.
        /// </value>
        [DependencyInvokeBinding("UseLaneMapping", true)]
        [LocalizedCategory("XGrid_Category_RoadNetworkObject")]
        [LocalizedDescription("XGrid_RoadNetworkObject_LaneMappingDescription")]
        [LocalizedDisplayName("XGrid_RoadNetworkObject_LaneMapping")]
        [SortOrder(71)]
        [HelpID(528482788)]
        public VMLaneMapping LaneMapping => new VMLaneMapping(encapsulatedObject);
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadObject"/> class.
        /// </summary>
        /// <param name="encapsulatedObject">The encapsulated road object.</param>
        public VMRoadObject(RoadObject encapsulatedObject) : base(encapsulatedObject)
        {
            // The PropertyChanged handler is attached through the Element cast, and Dispose
            // detaches it through the same cast. Both sides must name the same event, or the
            // handler stays attached.
            this.encapsulatedObject = encapsulatedObject;
            ((Element)this.encapsulatedObject).PropertyChanged += EncapsulatedObject_PropertyChanged;

            // Only the absolute coordinates need mapping, because their view-model names differ
            // from the model's X, Y and Z. All other wrapped properties share the model's names.
            ExtendMapping("AbsoluteX", "X", this.encapsulatedObject);
            ExtendMapping("AbsoluteY", "Y", this.encapsulatedObject);
            ExtendMapping("AbsoluteZ", "Z", this.encapsulatedObject);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Deserializes the specified MemoryStream item.
        /// </summary>
        /// <param name="item">The MemoryStream.</param>
        /// <returns>VMRoadObject.</returns>
        public static VMRoadObject Deserialize(MemoryStream item)
        {
            // Each access of SerializeHelper creates a fresh serializer from the factory, so no
            // serializer state is shared between calls.
            var roadObject = SerializeHelper.Deserialize<RoadObject>(item);

            // The returned view model subscribes to the new model's events, so it must be disposed
            // like any other instance.
            return new VMRoadObject(roadObject);
        }

        /// <summary>
        /// Serializes the specified item.
        /// </summary>
        /// <param name="item">The object which has to be serialized.</param>
        /// <returns>MemoryStream.</returns>
        public static MemoryStream Serialize(VMRoadObject item)
        {
            // Only the encapsulated model is written; view-model state is not part of the stream,
            // and Deserialize rebuilds it from the model alone. A null item throws here.
            return SerializeHelper.Serialize<RoadObject>(item.EncapsulatedObject);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            // Detaches this class's handler before base.Dispose, the reverse of the order in the
            // constructor.
            if (encapsulatedObject != null)
            {
                ((Element)encapsulatedObject).PropertyChanged -= EncapsulatedObject_PropertyChanged;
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
            // Model property names are forwarded unchanged.
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <inheritdoc/>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {
            // The comparison is null-safe: a null propertyName fails both tests and goes to the
            // base class. string.Equals is ordinal and case-sensitive, so only the exact names
            // match. For UseLaneMapping and LaneMapping, base.ModifyContextMenuItems is never
            // called, so their items stay as passed in.
            if (propertyName?.Equals("UseLaneMapping") == true || propertyName?.Equals("LaneMapping") == true)
            {
                return;
            }
            base.ModifyContextMenuItems(items, propertyName);
        }
        #endregion
    }
}

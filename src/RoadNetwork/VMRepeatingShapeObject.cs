/*
 * Presents a repeating road-side shape object to the property grid by forwarding placement, gap,
 * height and rotation values straight to the wrapped RepeatingObject, and by keeping a
 * VMTrafficObject view model for the object that gets repeated. Three event subscriptions tie it
 * together. Changes on the model are re-raised under the same name, a traffic object swapped on
 * the container rebuilds the child view model, and an image change on that child is re-raised as
 * Image. The constructor sets these subscriptions up and Dispose removes them again.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
    using torneTec.QuaraRia.TrafficObjectManagerUI;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid;
    using System;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>
    /// Viem model for repeating shape objects
    /// </summary>
    [Serializable]
    public class VMRepeatingShapeObject : VMShapeObject
    {
        /// <summary>
        /// The wrapped model, kept typed as RepeatingObject so the repeating-specific values can be
        /// reached without casts; the base class also receives it through the constructor.
        /// </summary>
        private RepeatingObject encapsulatedObject;

        /// <summary>
        /// View model for the container's current traffic object. It is null when there is no
        /// container or the container holds no traffic object, which is why Image and
        /// TrafficObjectPath then return null.
        /// </summary>
        private VMTrafficObject trafficObject;

        /// <summary>
        /// Creates a new instance of type VMRepeatingShapeObject
        /// </summary>
        /// <param name="shapeObject"></param>
        public VMRepeatingShapeObject(RepeatingObject shapeObject)
            : base(shapeObject)
        {
            this.encapsulatedObject = shapeObject;
            // Subscribing here lets any change on the model, including one made through this
            // class's setters, reach the grid via EncapsulatedObject_PropertyChanged; Dispose
            // removes the subscription.
            this.encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);

            // Without a container no traffic-object wiring is set up at all, and TrafficObject
            // stays null unless it is assigned.
            if (this.encapsulatedObject.TrafficObjectContainer != null)
            {
                this.encapsulatedObject.TrafficObjectContainer.PropertyChanged += new PropertyChangedEventHandler(this.TrafficObjectContainer_PropertyChanged);

                // An empty container still gets the subscription above, so a traffic object
                // assigned to it later is picked up by TrafficObjectContainer_PropertyChanged.
                if (this.encapsulatedObject.TrafficObjectContainer.TrafficObject != null)
                {
                    // Built directly into the field rather than through the TrafficObject setter,
                    // so no GUID is written back and no change events fire during construction.
                    this.trafficObject = new VMTrafficObject(this.encapsulatedObject.TrafficObjectContainer.TrafficObject);
                    this.trafficObject.PropertyChanged += new PropertyChangedEventHandler(this.TrafficObject_PropertyChanged); ;
                }

                // Calls the inherited ExtendMapping with both traffic-object property names and
                // the container; this is only reached when a container exists.
                this.ExtendMapping("TrafficObject", "TrafficObjectPath", this.encapsulatedObject?.TrafficObjectContainer);
            }
        }

        /// <summary>
        /// Gets the absolute rotation of object around the axis Z.
        /// </summary>
        [Browsable(false)]
        public double AbsoluteAngleZ
        {
            get
            {
                // Read-only and hidden from the grid; the value comes from the model unchanged.
                return this.encapsulatedObject.AbsoluteAngleZ;
            }
        }

        /// <summary>
        /// Gets or sets the distance of object from the road point in m / ft.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_DistanceDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_Distance")]
        [SortOrder(85)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482673)]
        public double Distance
        {
            get
            {
                return this.encapsulatedObject.Distance;
            }

            set
            {
                // Like the other value setters in this class, this stores the value on the model
                // without checks or conversion. The grid is refreshed through the model's own
                // PropertyChanged, which EncapsulatedObject_PropertyChanged re-raises.
                this.encapsulatedObject.Distance = value;
            }
        }

        /// <summary>
        /// Gets or sets the gap length of a repetitive object in m / ft.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_GapLengthDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_GapLength")]
        [SortOrder(82)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482817)]
        public double GapLength
        {
            get
            {
                return this.encapsulatedObject.GapLength;
            }

            set
            {
                this.encapsulatedObject.GapLength = value;
            }
        }

        /// <summary>
        /// Gets or sets the height over ground of object in m / ft.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_HeightDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_Height")]
        [SortOrder(81)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482818)]
        public double Height
        {
            get
            {
                return this.encapsulatedObject.Height;
            }

            set
            {
                this.encapsulatedObject.Height = value;
            }
        }
        
        /// <summary>
        /// Gets the image of the object.
        /// </summary>
        [CellHeight(128)]
        [LocalizedDescription("XGrid_RepeatingShapeObject_ImageDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_Image")]
        [OwnerDrawCell(typeof(ImageCellContent))]
        [SortOrder(95)]
        [TypeConverterAttribute(typeof(TypeConverter))]
        [HelpID(528482674)]
        public System.Drawing.Image Image
        {
            get
            {
                // Uses the traffic object's grid image; with no traffic object selected, the
                // owner-drawn cell gets null.
                if (this.TrafficObject != null)
                {
                    return this.TrafficObject.ImageForXGrid;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets an offset to the first repetitive object in m / ft.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_InitialOffsetDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_InitialOffset")]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482675)]
        public double InitialOffset
        {
            get
            {
                return this.encapsulatedObject.InitialOffset;
            }

            set
            {
                this.encapsulatedObject.InitialOffset = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the offset of object to its road point in m / ft.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_OffsetToOwnerDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_OffsetToOwner")]
        [SortOrder(80)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482676)]
        public double OffsetToOwner
        {
            get
            {
                return this.encapsulatedObject.OffsetToOwner;
            }

            set
            {
                this.encapsulatedObject.OffsetToOwner = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative (to the road point's rotation) rotation of object around the axis X.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_RelativeAngleXDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_RelativeAngleX")]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482677)]
        public double RelativeAngleX
        {
            get
            {
                return this.encapsulatedObject.RelativeAngleX;
            }

            set
            {
                this.encapsulatedObject.RelativeAngleX = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative (to the road point's rotation) rotation of object around the axis Y.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_RelativeAngleYDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_RelativeAngleY")]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482678)]
        public double RelativeAngleY
        {
            get
            {
                return this.encapsulatedObject.RelativeAngleY;
            }

            set
            {
                this.encapsulatedObject.RelativeAngleY = value;
            }
        }

        /// <summary>
        /// Gets or sets the relative (to the road point's rotation) rotation of object around the axis Z.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_RelativeAngleZDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_RelativeAngleZ")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482679)]
        public double RelativeAngleZ
        {
            get
            {
                return this.encapsulatedObject.RelativeAngleZ;
            }

            set
            {
                this.encapsulatedObject.RelativeAngleZ = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the traffic object.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_ShowDialogDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_ShowDialog")]
        [AllowAliasSupport(true)]
        [SortOrder(100)]
        [HelpID(528482680)]
        [Editor(typeof(TrafficObjectTypeEditorModel), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverterAttribute(typeof(TrafficObjectTypeConverter))]
        public VMTrafficObject TrafficObject
        {
            get
            {
                return this.trafficObject;
            }

            set
            {
                // The old child is unsubscribed first so it can no longer raise Image changes on
                // this wrapper; it is not disposed here.
                if (this.trafficObject != null)
                {
                    this.trafficObject.PropertyChanged -= new PropertyChangedEventHandler(this.TrafficObject_PropertyChanged);
                }

                this.trafficObject = value;

                // Assigning null only clears the field: no GUID is written and no events are
                // raised.
                if (value != null)
                {
                    this.trafficObject.PropertyChanged += new PropertyChangedEventHandler(this.TrafficObject_PropertyChanged);
                    // Stores the new choice on the model through its InternalID, so the container
                    // refers to the traffic object by that GUID. This requires the model to have a
                    // container.
                    this.encapsulatedObject.TrafficObjectContainer.TrafficObjectGuid = this.trafficObject.InternalID;

                    // Image and TrafficObjectPath are both derived from TrafficObject, so all
                    // three are announced together.
                    this.FirePropertyChangedEvent("Image");
                    this.FirePropertyChangedEvent("TrafficObjectPath");
                    this.FirePropertyChangedEvent("TrafficObject");
                }
            }
        }

        /// <summary>>
        /// Gets the path for the selected traffic object.
        /// </summary>
        [LocalizedDescription("XGrid_RepeatingShapeObject_PathDescription")]
        [LocalizedDisplayName("XGrid_RepeatingShapeObject_Path")]
        [SortOrder(92)]
        [HelpID(528482735)]
        public string TrafficObjectPath
        {
            get
            {
                // Null with no traffic object, otherwise the child's Path.
                if (this.TrafficObject != null)
                {
                    return this.TrafficObject.Path;
                }

                return null;
            }
        }

        internal override ShapeTypes Type
        {
            get
            {
                // Lets VMShape report this wrapper's kind through its own Type property.
                return ShapeTypes.Repeating;
            }
        }
        
        /// <summary>
        /// Execute application-defined tasks associated with freeing, releasing, or resetting managed resources.
        /// </summary>
        public override void Dispose()
        {
            // Dispose mirrors the constructor. The child view model is detached and disposed, then
            // the container and model subscriptions are removed, and only then is the base class
            // disposed.
            if (this.trafficObject != null)
            {
                this.trafficObject.PropertyChanged -= new PropertyChangedEventHandler(this.TrafficObject_PropertyChanged);
                this.trafficObject.Dispose();
            }

            if (this.encapsulatedObject != null)
            {
                if (this.encapsulatedObject.TrafficObjectContainer != null)
                {
                    this.encapsulatedObject.TrafficObjectContainer.PropertyChanged -= new PropertyChangedEventHandler(this.TrafficObjectContainer_PropertyChanged);
                }

                this.encapsulatedObject.PropertyChanged -= new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
            }

            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every model property name is re-raised as it is, so grid refreshes only reach
            // properties whose names match between the model and this class, such as Distance or
            // GapLength.
            this.FirePropertyChangedEvent(e.PropertyName);
        }
        
        private void TrafficObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only ImageForXGrid is of interest and surfaces here as Image; other changes on the
            // traffic object are not forwarded.
            if (e.PropertyName.Equals("ImageForXGrid"))
            {
                this.FirePropertyChangedEvent("Image");
            }
        }

        private void TrafficObjectContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only when the container swaps its traffic object; other container changes are
            // ignored.
            if (e.PropertyName.Equals("TrafficObject"))
            {
                // The old child view model is detached and disposed before being replaced.
                if (this.TrafficObject != null)
                {
                    this.TrafficObject.PropertyChanged -= new PropertyChangedEventHandler(this.TrafficObject_PropertyChanged);
                    this.TrafficObject.Dispose();
                }

                // Going through the setter with null clears the field without raising events.
                this.TrafficObject = null;

                if (this.encapsulatedObject.TrafficObjectContainer.TrafficObject != null)
                {
                    // Assigning through the setter also writes the new object's InternalID back to
                    // the container and raises Image, TrafficObjectPath and TrafficObject.
                    this.TrafficObject = new VMTrafficObject(this.encapsulatedObject.TrafficObjectContainer.TrafficObject);
                    this.TrafficObject.PropertyChanged += new PropertyChangedEventHandler(this.TrafficObject_PropertyChanged);
                }

                // Raises TrafficObject once more, which also covers the case where the container
                // was emptied and the setter raised nothing.
                this.FirePropertyChangedEvent(e.PropertyName);
            }
        }
    }
}

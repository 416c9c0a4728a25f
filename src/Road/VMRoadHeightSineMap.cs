namespace torneTec.QuaraRia.RoadGenerator.GUI.Road {
    using System.ComponentModel;
    using Visualization.PropertyGrid;
    using ScenarioManagement.ScenarioAccess.Data.Road;
    using XGrid;
    using torneTec.Visualization;

    /// <summary>
    /// Viewmodel for a (road) height sine map.
    /// </summary>
    [System.Serializable]
    public class VMRoadHeightSineMap : VMRoadSurface {
        #region Fields (2)

        /// <summary>
        /// Static, so it is created once per type and shared by every height sine map.
        /// ShowInformation always returns this same instance.
        /// </summary>
        private static VMInformationImage infoImage = new VMInformationImage(global::torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.IMG_Bumps_Sinus);
        /// <summary>
        /// Holds the model as its concrete HeightSineMap type, so Distance, Height, the profile
        /// counts and ProfileLength can be reached. The base receives the same instance.
        /// </summary>
        private global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.HeightSineMap<global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint> encapsulatedObject;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadHeightSineMap"/> class.
        /// </summary>
        /// <param name="heightSineMap">The height sine map.</param>
        public VMRoadHeightSineMap(global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.HeightSineMap<global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint> heightSineMap)
            : base(heightSineMap) {
            this.encapsulatedObject = heightSineMap;
            // The handler is paired with the removal in Dispose. While it stays attached, the
            // model holds a reference to this view model.
            this.encapsulatedObject.PropertyChanged += new global::System.ComponentModel.PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
        }

        #endregion Constructors

        #region Properties (13)

        /// <summary>
        /// Gets or sets the distance.
        /// </summary>
        /// <value>The distance.</value>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapDistanceDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapDistance")]
        [SortOrder(15)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482339)]
        public double Distance {
            // Grid order in this category follows SortOrder: ShowInformation 5, MaxProfileCount
            // 10, Distance 15, ProfileCount 20, ProfileLength 30, Height 40.
            get {
                return this.encapsulatedObject.Distance;
            }

            set {
                // The setter only writes to the model. The grid learns of the change through the
                // forwarded PropertyChanged event.
                this.encapsulatedObject.Distance = value;
            }
        }

        /// <summary>
        /// Gets the encapsulated object.
        /// </summary>
        internal override global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Map<global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint> EncapsulatedObject {
            get {
                return this.encapsulatedObject;
            }
        }

        /// <summary>
        /// Gets the group.
        /// </summary>
        public override string Group {
            get {
                // Same group label as the height map, so both surface kinds are grouped together.
                return global::torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.Label_SurfaceGroup_Height;
            }
        }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>The height.</value>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapHeightDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapHeight")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482340)]
        public double Height {
            get {
                return this.encapsulatedObject.Height;
            }

            set {
                this.encapsulatedObject.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <value>The length.</value>
        /// <remarks>The setter is needed to initialize default value.</remarks>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapLengthDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapLength")]
        [System.ComponentModel.ReadOnly(false)]
        [HelpID(528482341)]
        public override double Length {
            // The explicit ReadOnly(false) marks the property as editable in the property grid.
            get {
                return this.encapsulatedObject.Length;
            }

            set {
                this.encapsulatedObject.Length = value;
            }
        }

        /// <summary>
        /// Gets the type of the map.
        /// </summary>
        public override string MapType {
            get { return global::torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.Surface_Type_HeightSineMap; }
        }

        /// <summary>
        /// Gets the max profile count.
        /// </summary>
        /// <value>The max profile count.</value>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapMaxProfileCountDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapMaxProfileCount")]
        [SortOrder(10)]
        [StringFormat("{0:0.##}")]
        [HelpID(528482342)]
        public int MaxProfileCount {
            // No setter, so the grid shows this value as read-only. It is read from the model each
            // time.
            get {
                return this.encapsulatedObject.MaxProfileCount;
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [HelpID(503316488)]
        public override string Name {
            get {
                return this.encapsulatedObject.Name;
            }

            set {
                this.encapsulatedObject.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the profile count.
        /// </summary>
        /// <value>The profile count.</value>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapProfileCountDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapProfileCount")]
        [SortOrder(20)]
        [StringFormat("{0:0.##}")]
        [HelpID(528482343)]
        public int ProfileCount {
            get {
                return this.encapsulatedObject.ProfileCount;
            }

            set {
                // The value goes to the model without any check against MaxProfileCount.
                this.encapsulatedObject.ProfileCount = value;
            }
        }

        /// <summary>
        /// Gets or sets the length of the profile.
        /// </summary>
        /// <value>The length of the profile.</value>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapProfileLengthDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapProfileLength")]
        [SortOrder(30)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482344)]
        public double ProfileLength {
            get {
                return this.encapsulatedObject.ProfileLength;
            }

            set {
                this.encapsulatedObject.ProfileLength = value;
            }
        }

        /// <summary>
        /// Gets the show information.
        /// </summary>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapShowInformationDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapShowInformation")]
        [SortOrder(5)]
        [HelpID(528482345)]
        public virtual VMInformationImage ShowInformation {
            get {
                // The same shared image is returned for every instance.
                return VMRoadHeightSineMap.infoImage;
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [HelpID(528482536)]
        public override MapTypes Type {
            // Fixed for this class, whatever the model holds.
            get { return MapTypes.HeightSine; }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <remarks>The setter is needed to initialize default value.</remarks>
        [LocalizedCategory("XGrid_HeightSineMapCategory")]
        [System.ComponentModel.ReadOnly(false)]
        [HelpID(528482537)]
        public override double Width {
            get {
                return this.encapsulatedObject.Width;
            }

            set {
                // The explicit ReadOnly(false) above marks this override as editable in the
                // property grid.
                this.encapsulatedObject.Width = value;
            }
        }

        #endregion Properties

        #region Methods (5)

        // Public Methods (3) 
        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>A view model instance.</returns>
        public static VMRoadHeightSineMap Create() {
            // A fresh model is created here. The constructor subscribes to it before the view
            // model is returned.
            global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.HeightSineMap<global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint> encapsulatedObject = new HeightSineMap<RoadMapPoint>();
            return new global::torneTec.QuaraRia.RoadGenerator.GUI.Road.VMRoadHeightSineMap(encapsulatedObject);
        }

        /// <summary>
        /// Unsubscribes from the encapsulated object and releases the resources of this instance.
        /// </summary>
        public override void Dispose() {
            // Unsubscribe before base disposal, so no model change is forwarded once disposal
            // begins. The check keeps Dispose from throwing when the field holds no model.
            if (this.encapsulatedObject != null) {
                this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        /// <summary>
        /// Encapsulateds the object_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            // The property name is forwarded unchanged, so view model and model property names
            // must stay equal for bindings to update.
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// returns miodified property descriptor
        /// </summary>
        /// <param name="originalPropertydescriptor">original property descriptor</param>
        /// <returns>modified property descriptor</returns>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor) {
            // Only RelativeStartPoint is moved into the sine-map category. Every other descriptor,
            // including Table and TextureType, goes through the base filter.
            if (originalPropertydescriptor.Name.Equals("RelativeStartPoint")) {
                AddAttributePropertyDescriptor pd = new AddAttributePropertyDescriptor(originalPropertydescriptor);
                pd.AddAttribute(new torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategoryAttribute("XGrid_HeightSineMapCategory"));
                return pd;
            }

            return base.FilterModify(originalPropertydescriptor);
        }

        /// <summary>
        /// Gets the type of this instance.
        /// </summary>
        /// <returns>The type object for the current instance.</returns>
        public override global::System.Type GetType() {
            // Returns the model's type, HeightSineMap<RoadMapPoint>. Casts and "is" checks are not
            // affected, because they do not call GetType.
            return this.encapsulatedObject.GetType();
        }

        #endregion Methods
    }
}

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road {
    using System.ComponentModel;
    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
    using Visualization.PropertyGrid;
    using torneTec.Visualization;
    using torneTec.Visualization.PropertyGrid.ContextMenu;

    /// <summary>
    /// Viewmodel for a (road) height map.
    /// </summary>
    [System.Serializable]
    public class VMRoadHeightMap : VMRoadTableMap {
        #region Fields (1)

        /// <summary>
        /// Holds the model as its concrete HeightMap type, so height-map members not declared on
        /// the base Map type can be reached. The base class receives the same instance.
        /// </summary>
        private global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.HeightMap<global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint> encapsulatedObject;

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadHeightMap"/> class.
        /// </summary>
        /// <param name="heightMap">The height map.</param>
        public VMRoadHeightMap(global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.HeightMap<global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint> heightMap)
            : base(heightMap) {
            this.encapsulatedObject = heightMap;
            // The handler is paired with the removal in Dispose. While it stays attached, the
            // model holds a reference to this view model.
            this.encapsulatedObject.PropertyChanged += new global::System.ComponentModel.PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
        }

        #endregion Constructors

        #region Properties (15)
        /// <summary>
        /// Gets the double map.
        /// </summary>
        public override double[,] DoubleMap {
            // The value comes from the model on every read. This view model keeps no value of its
            // own.
            get { return this.encapsulatedObject.DoubleMap; }
        }
        /// <summary>
        /// Gets the double vector d.
        /// </summary>
        public override double[] DoubleVectorD {
            get { return this.encapsulatedObject.DoubleVectorD; }
        }

        /// <summary>
        /// Gets the double vector s.
        /// </summary>
        public override double[] DoubleVectorS {
            get { return this.encapsulatedObject.DoubleVectorS; }
        }

        /// <summary>
        /// Gets the size of the table.
        /// </summary>
        public override int TableSize {
            get { return this.encapsulatedObject.TableSize; }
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
                // Uses the same group label as the height sine map, so both surface kinds are
                // listed under the height group.
                return global::torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.Label_SurfaceGroup_Height;
            }
        }

        /// <summary>
        /// Gets or sets the length.
        /// </summary>
        /// <remarks>The setter is needed to initialize default value.</remarks>
        [LocalizedCategory("XGrid_HeightMapCategory")]
        [HelpID(528482538)]
        public override double Length {
            get {
                return this.encapsulatedObject.Length;
            }

            set {
                // The setter only writes to the model. Any change notification reaches the grid
                // through the model's PropertyChanged event, which is forwarded below.
                this.encapsulatedObject.Length = value;
            }
        }

        /// <summary>
        /// Gets the map.
        /// </summary>
        public override global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ITable Map {
            get { return this.encapsulatedObject.Map; }
        }

        /// <summary>
        /// Gets the type of the map.
        /// </summary>
        public override string MapType {
            get { return global::torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources.Surface_Type_HeightMap; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [LocalizedCategory("XGrid_HeightMapCategory")]
        [HelpID(503316487)]
        public override string Name {
            get {
                return this.encapsulatedObject.Name;
            }

            set {
                this.encapsulatedObject.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="VMRoadHeightMap" /> has table values.
        /// </summary>
        /// <value><c>true</c> if table; otherwise, <c>false</c>.</value>
        /// <remarks>The setter is needed to initialize default value.</remarks>
        public override bool Table {
            get {
                return this.encapsulatedObject.Table;
            }

            set {
                this.encapsulatedObject.Table = value;
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        [LocalizedCategory("XGrid_HeightMapCategory")]
        [HelpID(528482539)]
        public override MapTypes Type {
            // Fixed for this class, whatever the model holds.
            get { return MapTypes.Height; }
        }

        /// <summary>
        /// Gets the vector d.
        /// </summary>
        public override global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ITable VectorD {
            get { return this.encapsulatedObject.VectorD; }
        }

        /// <summary>
        /// Gets the vector s.
        /// </summary>
        public override global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ITable VectorS {
            get { return this.encapsulatedObject.VectorS; }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <remarks>The setter is needed to initialize default value.</remarks>
        [LocalizedCategory("XGrid_HeightMapCategory")]
        [HelpID(528482540)]
        public override double Width {
            get {
                return this.encapsulatedObject.Width;
            }

            set {
                this.encapsulatedObject.Width = value;
            }
        }

        #endregion Properties

        #region Methods (14)

        // Public Methods (11) 
        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>A view model instance.</returns>
        public static VMRoadHeightMap Create() {
            // A fresh model is created here. The constructor then subscribes to it, so the result
            // is ready to raise change events.
            global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.HeightMap<global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.RoadMapPoint>  encapsulatedObject = new HeightMap<RoadMapPoint>();
            return new global::torneTec.QuaraRia.RoadGenerator.GUI.Road.VMRoadHeightMap(encapsulatedObject);
        }

        /// <summary>
        /// Adds the d row.
        /// </summary>
        /// <param name="position">The position.</param>
        public override void AddDRow(int position) {
            // The position goes to the model unchanged. This class does no range checking.
            this.encapsulatedObject.AddDRow(position);
        }

        /// <summary>
        /// Adds the s column.
        /// </summary>
        /// <param name="position">The position.</param>
        public override void AddSColumn(int position) {
            this.encapsulatedObject.AddSColumn(position);
        }

        /// <summary>
        /// Unsubscribes from the encapsulated object and releases the resources of this instance.
        /// </summary>
        public override void Dispose() {
            // Unsubscribe before base disposal, so no model change is forwarded once the base
            // begins releasing its resources. The check keeps Dispose from throwing when the field
            // holds no model.
            if (this.encapsulatedObject != null) {
                // A method-group delegate on the same target and method equals the one added in
                // the constructor, so this removes that subscription.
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
            // The property name is passed on unchanged, including null or empty. Bindings only
            // match because the view model properties share the model's names.
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Exports the mat file.
        /// </summary>
        /// <param name="filepath">The filepath.</param>
        public override void ExportMATFile(string filepath) {
            // The path goes to the model unchanged.
            this.encapsulatedObject.ExportMATFile(filepath);
        }

        /// <summary>
        /// Modifies the context menu items.
        /// </summary>
        /// <param name="items">The items.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName) {
            // A null name gives null here, which is not true, so it falls through to the base. For
            // "Table" the base is skipped and the items stay as they were.
            if (propertyName?.Equals("Table") == true) {
                return;
            }

            base.ModifyContextMenuItems(items, propertyName);
        }

        /// <summary>
        /// returns miodified property descriptor
        /// </summary>
        /// <param name="originalPropertydescriptor">original property descriptor</param>
        /// <returns>modified property descriptor</returns>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor) {
            // A null descriptor is handed back as is.
            if (originalPropertydescriptor == null) {
                return originalPropertydescriptor;
            }

            // Ordinal, case-sensitive name match. These three descriptors return without calling
            // base.FilterModify, so base filtering never applies to them.
            if (originalPropertydescriptor.Name.Equals("Table") || originalPropertydescriptor.Name.Equals("TextureType") || originalPropertydescriptor.Name.Equals("RelativeStartPoint")) {
                AddAttributePropertyDescriptor pd = new AddAttributePropertyDescriptor(originalPropertydescriptor);
                // Same category key as the attributes on Length, Name, Type and Width, so these
                // properties appear in that grid group.
                pd.AddAttribute(new torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategoryAttribute("XGrid_HeightMapCategory"));
                return pd;
            }

            return base.FilterModify(originalPropertydescriptor);
        }

        /// <summary>
        /// Gets the type of this instance.
        /// </summary>
        /// <returns>The type object for the current instance.</returns>
        public override global::System.Type GetType() {
            // Returns the model's type, HeightMap<RoadMapPoint>, not this view model's. Casts and
            // "is" checks still use the real runtime type, because they do not call GetType.
            return this.encapsulatedObject.GetType();
        }

        /// <summary>
        /// Reads the mat file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        public override bool ReadMATFile(string filePath) {
            // The model's success flag is returned unchanged.
            return this.encapsulatedObject.ReadMATFile(filePath);
        }

        /// <summary>
        /// Removes the d row.
        /// </summary>
        /// <param name="position">The position.</param>
        public override void RemoveDRow(int position) {
            this.encapsulatedObject.RemoveDRow(position);
        }

        /// <summary>
        /// Removes the s column.
        /// </summary>
        /// <param name="position">The position.</param>
        public override void RemoveSColumn(int position) {
            this.encapsulatedObject.RemoveSColumn(position);
        }

        /// <summary>
        /// Insert S Column
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public override bool InsertSColumn(double newValue) {
            // Takes a value rather than a position, unlike AddSColumn.
            return this.encapsulatedObject.InsertSColumn(newValue);
        }

        /// <summary>
        /// Insert D Row
        /// </summary>
        /// <param name="newValue"></param>
        /// <returns></returns>
        public override bool InsertDRow(double newValue) {
            // Takes a value rather than a position, unlike AddDRow.
            return this.encapsulatedObject.InsertDRow(newValue);
        }
        #endregion Methods
    }
}

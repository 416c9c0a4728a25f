using System;
using System.ComponentModel;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.Data;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Implements a surface point objects or friction maps, in which the 
    /// friction depends on the driving course.
    /// </summary>
    [Serializable]
    public class VMFrictionMap : VMTableMap
    {
        #region Fields

        /// <summary>
        /// All properties delegate to this object. The constructor dereferences it to subscribe, so
        /// a null map throws there, and it is never null afterwards.
        /// </summary>
        private FrictionMap m_encapsulatedObject = null;

        #endregion
        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VMFrictionMap"/> class.
        /// It encapsulated the friction map object.
        /// </summary>
        /// <param name="frictionMap">Friction map object to be encapsulated in the new <see cref="VMFrictionMap"/> instance.</param>
        public VMFrictionMap(FrictionMap frictionMap)
        {
            // member data
            m_encapsulatedObject = frictionMap;

            // event handling
            m_encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
        }

        #endregion
        #region Implementation of VMTableMap

        /// <summary>
        /// Gets the representation of the map as a table of doubles (double[,]).
        /// </summary>
        /// <value>The representation of the entire map.</value>
        public override double[,] DoubleMap
        {
            get
            {
                return (m_encapsulatedObject.DoubleMap);
            }
        }

        /// <summary>
        /// Gets the values of the vector d in a array of doubles.
        /// </summary>
        /// <value>An array with all values.</value>
        public override double[] DoubleVectorD
        {
            get
            {
                return (m_encapsulatedObject.DoubleVectorD);
            }
        }

        /// <summary>
        /// Gets the values of the vector s in a array of doubles.
        /// </summary>
        /// <value>An array with all values.</value>
        public override double[] DoubleVectorS
        {
            get
            {
                return (m_encapsulatedObject.DoubleVectorS);
            }
        }

        /// <summary>
        /// Gets the C# version of the map encapsulated by this VM object.
        /// </summary>
        /// <value>The C# version of the moel encapsulated in the VM object.</value>
        internal override BaseMap EncapsulatedObject
        {
            get { return m_encapsulatedObject; }
        }

        /// <summary>
        /// Gets a name describing the group of the property
        /// </summary>
        public override string Group
        {
            // Every friction map reports this fixed group name.
            get { return ("Friction"); }
        }

        /// <summary>
        /// Gets or sets the (constant) Y-dimension-value of the VMFrictionLine.
        /// </summary>
        /// <value>The constant value.</value>
        [LocalizedCategory("XGrid_FrictionMapCategory")]
        [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant)]
        [LocalizedDescription("XGrid_FrictionMapFrictionDescription")]
        [LocalizedDisplayName("XGrid_FrictionMapFriction")]
        [RangeCheck(0, 1)]
        [SortOrder(3)]
        [StringFormat("{0:0.##}")]
        [torneTec.Visualization.HelpID(528482396)]
        public double Friction
        {
            // The 0..1 range is declared for grid editing only. This getter and setter forward
            // values unchanged.
            get { return (m_encapsulatedObject.Friction); }
            set { m_encapsulatedObject.Friction = value; }
        }

        /// <summary>
        /// Gets or sets the VMFrictionMapType tye type of this objecto.map
        /// </summary>
        /// <value>The type of the map.</value>
        [LocalizedDisplayName("XGrid_FrictionMapFrictionMapTableType")]
        [LocalizedDescription("XGrid_FrictionMapFrictionMapTableTypeDescription")]
        [LocalizedCategory("XGrid_FrictionMapCategory")]
        [SortOrder(0)]
        [torneTec.Visualization.HelpID(528482397)]
        public VMFrictionMapTypes FrictionMapTableType
        {
            get
            {
                // Constant is the fallback, so any FrictionMapType without a case below reads as
                // Constant.
                VMFrictionMapTypes type = VMFrictionMapTypes.Constant;
                switch (m_encapsulatedObject.FrictionMapTableType)
                {
                    case FrictionMapType.Constant:
                        type = VMFrictionMapTypes.Constant;
                        break;
                    case FrictionMapType.Table:
                        type = VMFrictionMapTypes.Table;
                        break;
                }

                return (type);
            }
            set
            {
                VMFrictionMapTypes type = (VMFrictionMapTypes)value;

                switch (type)
                {
                    case VMFrictionMapTypes.Table:
                        m_encapsulatedObject.FrictionMapTableType = FrictionMapType.Table;
                        break;
                    case VMFrictionMapTypes.Constant:
                    // Any value other than Table, including undefined casts, is stored as
                    // Constant.
                    default:
                        m_encapsulatedObject.FrictionMapTableType = FrictionMapType.Constant;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the length of the line the friction map is positioned on.
        /// (only if the VMFrictionMapType is set to 'Constant')
        /// </summary>
        /// <value>The value of the length parameter.</value>
        [LocalizedCategory("XGrid_FrictionMapCategory")]
        [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant)]
        [ReadOnly(false)]
        public override double Length
        {
            // The binding shows Length only while the table type is Constant.
            get { return (m_encapsulatedObject.Length); }
            set { m_encapsulatedObject.Length = value; }
        }

        /// <summary>
        /// Gets the friction table control point table as a torneTec table, but not as 
        /// a C# table!
        /// </summary>
        /// <value>The friction control point table.</value>
        public override torneTec.QuaraRia.RoadGenerator.Data.Table Map
        {
            get { return (m_encapsulatedObject.Map); }
        }

        /// <summary>
        /// Gets the surface section type as a string.
        /// </summary>
        /// <value>The surface type as a string.</value>
        public override string MapType
        {
            // The text comes from the localized resources, so it depends on the UI culture.
            get { return (Resources.Surface_Type_FrictionMap); }
        }

        /// <summary>
        /// Gets or sets the name of the FrictionMap.
        /// </summary>
        /// <value>The name of the FrictionMap.</value>
        public override string Name
        {
            get { return (m_encapsulatedObject.Name); }
            set { m_encapsulatedObject.Name = value; }
        }


        /// <summary>
        /// Gets or sets the curve positioning point.
        /// (Read/Write)
        /// </summary>
        /// <value>The surface start point.</value>
        public override VMSurfacePoint StartPoint
        {
            // A new wrapper is built on every read, so two reads never return the same reference.
            get { return (new VMSurfacePoint(m_encapsulatedObject.StartPoint)); }
            // A null value throws here, because its EncapsulatedObject is read.
            set { m_encapsulatedObject.StartPoint = value.EncapsulatedObject; }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether the curve table or the 
        /// constant value should be used.
        /// </summary>
        /// <value>A value indicating what Curve type to use.</value>
        [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Table)]
        public override bool Table
        {
            // The binding ties Table to the Table map type. Its value is stored on the
            // encapsulated object.
            get { return (m_encapsulatedObject.Table); }
            set { m_encapsulatedObject.Table = value; }
        }

        /// <summary>
        /// Gets or sets the TextureType of this map.
        /// </summary>
        /// <value>The TextureType of this map.</value>
        public override TextureType TextureType
        {
            get { return m_encapsulatedObject.TextureType; }
            set { m_encapsulatedObject.TextureType = value; }
        }

        /// <summary>
        /// The type property has the value <see cref="Data.MapTypes.FrictionMap"/> for FrictionMap
        /// and can not be set.
        /// </summary>
        /// <value>The type of this map.</value>
        [LocalizedCategory("XGrid_FrictionMapCategory")]
        public override MapTypes Type
        {
            // The value is fixed, so this property has no setter.
            get { return (MapTypes.FrictionMap); }
        }

        /// <summary>
        /// Gets the value of the vector d.
        /// </summary>
        /// <value>The value of the vector d.</value>
        public override torneTec.QuaraRia.RoadGenerator.Data.Table VectorD
        {
            get { return (m_encapsulatedObject.VectorD); }
        }

        /// <summary>
        /// Gets vector s.
        /// </summary>
        /// <value>The value of vector s.</value>
        public override torneTec.QuaraRia.RoadGenerator.Data.Table VectorS
        {
            get { return (m_encapsulatedObject.VectorS); }
        }

        /// <summary>
        /// Gets or sets the (constant) width-value of the VMFrictionLine.
        /// </summary>
        /// <value>The constant value.</value>
        [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant)]
        [LocalizedCategory("XGrid_FrictionMapCategory")]
        [ReadOnly(false)]
        public override double Width
        {
            // Like Length, Width is shown only while the table type is Constant.
            get { return (m_encapsulatedObject.Width); }
            set { m_encapsulatedObject.Width = value; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// This method creates and returns a new friction map object.
        /// </summary>
        /// <returns>A new Friction map object.</returns>
        public static VMFrictionMap Create()
        {
            // The new map starts with whatever defaults FrictionMap gives it.
            FrictionMap map = new FrictionMap();
            return (new VMFrictionMap(map));
        }

        /// <summary>
        /// This method adds a new row to VectorD with the position in the parameter.
        /// </summary>
        /// <param name="position"> The new row position in NumDRows</param>
        public override void AddDRow(int position)
        {
            // No position check is done here; the value goes straight to the encapsulated map.
            m_encapsulatedObject.AddDRow(position);
        }

        /// <summary>
        /// This method adds a new column to VectorS with the position in the parameter.
        /// </summary>
        /// <param name="position"> The new column position in NumSColumns </param>
        public override void AddSColumn(int position)
        {
            m_encapsulatedObject.AddSColumn(position);
        }

        /// <summary>
        /// Returns a copy of the VMFrictionMap.
        /// </summary>
        /// <returns>An exact copy of the VMFrictionMap.</returns>
        public override VMSurface Copy()
        {
            FrictionMap frictionMap = new FrictionMap();

            // The copy gets its own FrictionMap and its own wrapper. Events of the copy therefore
            // never reach this wrapper.
            frictionMap.CopyFrom(m_encapsulatedObject);

            return (new VMFrictionMap(frictionMap));
        }

        /// <summary>
        /// Called when the encapsulated object changed.
        /// </summary>
        /// <param name="sender">The encapsulated object.</param>
        /// <param name="e">The event data arguments.</param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The encapsulated object must raise a non-null property name, because Equals is
            // called on it. A change of FrictionMapTableType alters which properties FilterModify
            // shows, so listeners get an object-level change as well as the property change.
            FirePropertyChangedEvent(e.PropertyName);
            // special handling because VM is used
            if (e.PropertyName.Equals("FrictionMapTableType") ||
                 e.PropertyName.Equals("Friction"))
            {
                FireObjectChangedEvent();
            }
        }

        /// <summary>
        /// This method creates a mat-file to the specified filepath. 
        /// </summary>
        /// <param name="filepath"> A string with filename and path to save the mat-file. </param>
        public override void ExportMATFile(string filepath)
        {
            m_encapsulatedObject.ExportMATFile(filepath);
        }

        /// <summary>
        /// Filter the each property of the friction map.
        /// </summary>
        /// <param name="OriginalPropertydescriptor">The original property descriptor</param>
        /// <returns>The property descriptor after the filter</returns>
        protected override System.ComponentModel.PropertyDescriptor FilterModify(System.ComponentModel.PropertyDescriptor OriginalPropertydescriptor)
        {
            // A null descriptor is passed back unchanged.
            if (OriginalPropertydescriptor == null)
            {
                return (OriginalPropertydescriptor);
            }

            // These inherited properties get the friction map category so they are grouped with
            // the rest. A match returns here, before any of the later checks run.
            if (OriginalPropertydescriptor.Name.Equals("Name") ||
                OriginalPropertydescriptor.Name.Equals("StartPoint") ||
                OriginalPropertydescriptor.Name.Equals("Table") ||
                OriginalPropertydescriptor.Name.Equals("TextureType"))
            {
                AddAttributePropertyDescriptor pd = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
                pd.AddAttribute(new LocalizedCategoryAttribute("XGrid_FrictionMapCategory"));

                return (pd);
            }

            // Friction is hidden while the table type is in use, since only the constant value
            // applies then. Returning null removes the property from the grid.
            if (OriginalPropertydescriptor.Name.Equals("Friction") &&
                 this.FrictionMapTableType == VMFrictionMapTypes.Table)
            {
                return (null); // filtered
            }

            if (OriginalPropertydescriptor.Name.Equals("Table") &&
                 this.FrictionMapTableType == VMFrictionMapTypes.Constant)
            {
                return (null); // filtered
            }

            // Any property not handled above gets the base class filtering.
            return (base.FilterModify(OriginalPropertydescriptor));
        }

        /// <summary>
        /// Gets the encapsulated objects type information.
        /// </summary>
        /// <returns>The type information</returns>
        public override Type GetType()
        {
            // This reports the wrapped FrictionMap's type instead of this wrapper's type. The
            // override hides object.GetType, so a call made through an object reference still
            // returns VMFrictionMap.
            return (m_encapsulatedObject.GetType());
        }

        /// <summary>
        /// This method imports a MAT-file. 
        /// </summary>
        /// <param name="filePath"> A string with filename and path to save the mat-file. </param>
        /// <returns> A boolean which is true when the action was successful, if not it is false. </returns>
        public override bool ReadMATFile(string filePath)
        {
            // The success flag comes unchanged from the encapsulated map.
            return m_encapsulatedObject.ReadMATFile(filePath);
        }

        /// <summary>
        /// This method removes a row of VectorD at the position given in the parameter.
        /// </summary>
        /// <param name="position"> The row position in NumDRows</param>
        public override void RemoveDRow(int position)
        {
            m_encapsulatedObject.RemoveDRow(position);
        }

        /// <summary>
        /// This method removes a column of VectorS at the position with the parameter.
        /// </summary>
        /// <param name="position"> The column position in NumSColumns</param>
        public override void RemoveSColumn(int position)
        {
            m_encapsulatedObject.RemoveSColumn(position);
        }

        /// <summary>
        /// Asphalt, Rough and WetAsphaltTexture are accepted for any property name. Other values
        /// are left to the base class.
        /// </summary>
        public override bool IsValidEnumValue(string PropertyName, System.Type EnumType, object EnumValue)
        {
            // EnumValue must be a boxed TextureType, or its underlying type, whatever PropertyName
            // is, or this cast throws InvalidCastException.
            if ((TextureType)EnumValue == TextureType.Asphalt)
            {
                return (true);
            }
            if ((TextureType)EnumValue == TextureType.Rough)
            {
                return (true);
            }
            if ((TextureType)EnumValue == TextureType.WetAsphaltTexture)
            {
                return (true);
            }

            return (base.IsValidEnumValue(PropertyName, EnumType, EnumValue));
        }

        #endregion
    }
}

/*
 * View model for a friction map on a road surface that wraps a FrictionMap<RoadMapPoint>. It
 * passes table geometry, row and column editing and MAT-file import and export straight through to
 * the map. FrictionMapTableType switches between a constant friction value and a table, and it is
 * translated both ways between the view-model enum and the scenario enum. Friction, Length, Width
 * and Table are tied to that choice by DependencyInvokeBinding attributes. FilterModify
 * additionally drops the Friction descriptor for a table map and re-categorises Table, TextureType
 * and RelativeStartPoint. A VMImageSelector presents the texture type. Wrapped-map changes are
 * re-raised, and changes to type, friction or texture also raise an object-changed event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using PropertyDescriptor = System.ComponentModel.PropertyDescriptor;
using FrictionMapTextureType = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.FrictionMapTextureType;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// View Model of torneTec.ScenarioManagement.ScenarioAccess.Data.Road.FrictionMap
    /// </summary>
    [Serializable]
    public class VMRoadFrictionMap : VMRoadTableMap
    {
        #region fields

        /// <summary>
        /// Same map given to the base constructor, kept with its concrete generic type so
        /// friction-specific members are reachable.
        /// </summary>
        private FrictionMap<RoadMapPoint> encapsulatedObject;
        /// <summary>
        /// Created by the field initializer, so it already exists when the constructor fills it;
        /// every TextureType read returns this one instance.
        /// </summary>
        private VMImageSelector textureSelector = new VMImageSelector();

        #endregion

        #region constructor

        /// <summary>
        /// An instance of the VMFrictionMap class.
        /// </summary>
        /// <param name="frictionMap">An instance of FrictionMap class of the RoadGenerator CoreLibrary.</param>
        public VMRoadFrictionMap(FrictionMap<RoadMapPoint> frictionMap) : base(frictionMap)
        {
            encapsulatedObject = frictionMap;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            // Must run after encapsulatedObject is assigned, because it reads the map's current
            // texture type.
            InitializeTextureSelector();
        }

        #endregion

        #region properties

        public override double[,] DoubleMap
        {
            get { return encapsulatedObject.DoubleMap; }
        }

        public override double[] DoubleVectorD
        {
            get { return encapsulatedObject.DoubleVectorD; }
        }

        public override double[] DoubleVectorS
        {
            get { return encapsulatedObject.DoubleVectorS; }
        }

        public override int TableSize
        {
            get { return encapsulatedObject.TableSize; }
        }

        /// <summary>
        /// Gets the encapsulated object.
        /// </summary>
        internal override Map<RoadMapPoint> EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        public override string Group
        {
            // Grouping label taken from resources, which is the same for every friction map
            // regardless of its contents.
            get { return Resources.Label_SurfaceGroup_Friction; }
        }

        /// <summary>
        /// Gets or sets the friction of this FrictionMap.
        /// </summary>
        [
            DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant),
            LocalizedCategory("XGrid_FrictionMapCategory"),
            LocalizedDescription("XGrid_FrictionMapFrictionDescription"),
            LocalizedDisplayName("XGrid_FrictionMapFriction"),
            RangeCheck(0, 1),
            SortOrder(3),
            StringFormat("{0:0.##}"),
            HelpID(0x1F8000B6)
        ]
        public double Friction
        {
            get
            {
                // The grid limits input to 0 to 1 through RangeCheck, but this getter and setter
                // pass values straight to the map without checking them.
                return encapsulatedObject.Friction;
            }
            set
            {
                encapsulatedObject.Friction = value;
            }
        }

        /// <summary>Gets or sets the table map type of this FrictionMap.</summary>
        [
            LocalizedCategory("XGrid_FrictionMapCategory"),
            LocalizedDescription("XGrid_FrictionMapFrictionMapTableTypeDescription"),
            LocalizedDisplayName("XGrid_FrictionMapFrictionMapTableType"),
            SortOrder(0),
            HelpID(0x1F8000B7),
        ]
        public VMFrictionMapTypes FrictionMapTableType
        {
            get
            {
                // Any scenario value other than Constant or Table is reported as Constant, so the
                // grid only ever sees the two view-model choices.
                switch (encapsulatedObject.FrictionMapTableType)
                {
                    case ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.FrictionMapType.Constant:
                        return VMFrictionMapTypes.Constant;
                    case ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.FrictionMapType.Table:
                        return VMFrictionMapTypes.Table;
                    default:
                        return VMFrictionMapTypes.Constant;
                }
            }
            set
            {
                // The default label shares the Constant branch, so any unrecognised view-model
                // value is stored as a constant map.
                switch (value)
                {
                    case VMFrictionMapTypes.Constant:
                    default:
                        encapsulatedObject.FrictionMapTableType = ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.FrictionMapType.Constant;
                        break;
                    case VMFrictionMapTypes.Table:
                        encapsulatedObject.FrictionMapTableType = ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.FrictionMapType.Table;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Length of this FrictionMap.
        /// </summary>
        [
            DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant),
            LocalizedCategory("XGrid_FrictionMapCategory"),
            ReadOnly(false),
            HelpID(0x1F80010F)
        ]
        public override double Length
        {
            get
            {
                return encapsulatedObject.Length;
            }
            set
            {
                // Written straight to the wrapped map; the binding attribute ties this property to
                // the Constant map type.
                encapsulatedObject.Length = value;
            }
        }

        public override ITable Map
        {
            get { return encapsulatedObject.Map; }
        }

        public override string MapType
        {
            get { return Resources.Surface_Type_FrictionMap; }
        }

        /// <summary>Gets or sets the Name of this TableMap</summary>
        [
            LocalizedCategory("XGrid_FrictionMapCategory"),
            HelpID(0x1E000006),
        ]
        public override string Name
        {
            get
            {
                return encapsulatedObject.Name;
            }
            set
            {
                // Passes the name straight through; renaming raises a property change via the
                // wrapped map's event but no object-changed event.
                encapsulatedObject.Name = value;
            }
        }

        /// <summary>
        /// Bound to the Table type, the reverse of Friction, Length and Width, which are bound to
        /// Constant.
        /// </summary>
        [DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Table)]
        public override bool Table
        {
            get { return encapsulatedObject.Table; }
            set { encapsulatedObject.Table = value; }
        }

        /// <summary>Gets or sets the texture type of this FrictionMap</summary>
        [
            Editor(typeof(ImageSelectorEditor), typeof(UITypeEditor)),
            LocalizedDescription("XGrid_TableMapTextureTypeDescription"),
            LocalizedDisplayName("XGrid_TableMapTextureType"),
            SortOrder(30),
            HelpID(0x1F80002B),
        ]
        public VMImageSelector TextureType
        {
            get
            {
                // Refreshes SelectedItem from the map on every read, using the texture enum value
                // as an integer index, so the shared selector shows changes made elsewhere.
                textureSelector.SelectedItem = (int)encapsulatedObject.FrictionMapTextureType;
                return textureSelector;
            }
            set
            {
                // Only the SelectedItem of the incoming selector is used: it is cast back to the
                // texture enum and stored on the map, and the held selector instance is not
                // replaced.
                encapsulatedObject.FrictionMapTextureType = (FrictionMapTextureType)value.SelectedItem;
            }
        }

        /// <summary>
        /// Gets the MapType.
        /// </summary>
        [
            LocalizedCategory("XGrid_FrictionMapCategory"),
            HelpID(0x1F800110),
        ]
        public override MapTypes Type
        {
            // Fixed value, so every instance reports itself as a friction map whatever its table
            // type.
            get { return MapTypes.FrictionMap; }
        }

        public override ITable VectorD
        {
            get { return encapsulatedObject.VectorD; }
        }

        public override ITable VectorS
        {
            get { return encapsulatedObject.VectorS; }
        }

        /// <summary>
        /// Gets or sets the Width of this FrictionMap.
        /// </summary>
        [
            DependencyInvokeBinding("FrictionMapTableType", VMFrictionMapTypes.Constant),
            LocalizedCategory("XGrid_FrictionMapCategory"),
            ReadOnly(false),
            HelpID(0x1F800111)
        ]
        public override double Width
        {
            get
            {
                return encapsulatedObject.Width;
            }
            set
            {
                encapsulatedObject.Width = value;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Creates the Class.
        /// </summary>
        public static VMRoadFrictionMap Create()
        {
            // Builds a map with its parameterless constructor, so the defaults of the new view
            // model come entirely from FrictionMap.
            FrictionMap<RoadMapPoint> frictionMap = new FrictionMap<RoadMapPoint>();

            return new VMRoadFrictionMap(frictionMap);
        }

        public override void AddDRow(int position)
        {
            encapsulatedObject.AddDRow(position);
        }

        public override void AddSColumn(int position)
        {
            encapsulatedObject.AddSColumn(position);
        }

        public override void Dispose()
        {
            // Order is selector, then the change handler, then the base; the null-conditional call
            // tolerates a missing selector.
            textureSelector?.Dispose();

            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);

            // Only these three names count as object changes; for example, a "Length" change
            // raises just the property event, while a "Friction" change raises both events.
            if (e.PropertyName.Equals("FrictionMapTableType") || e.PropertyName.Equals("Friction") ||
                e.PropertyName.Equals("FrictionMapTextureType"))
            {
                FireObjectChangedEvent();
            }
        }

        public override void ExportMATFile(string filepath)
        {
            encapsulatedObject.ExportMATFile(filepath);
        }

        /// <summary>
        /// Overrides the filtering of a property descriptor. This method is called from a constructor
        /// in order to take special attributes into account. Please overwrite this method if you
        /// need to change those certain attributes.
        /// </summary>
        /// <param name="originalPropertydescriptor">Original property descriptor for wrapping.</param>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // A null descriptor is returned as is, without reaching base filtering.
            if (originalPropertydescriptor == null)
            {
                return originalPropertydescriptor;
            }

            // These three get the friction-map category added and are returned immediately, so
            // they skip the base filtering and the type checks below.
            if (originalPropertydescriptor.Name.Equals("Table") || originalPropertydescriptor.Name.Equals("TextureType") || originalPropertydescriptor.Name.Equals("RelativeStartPoint"))
            {
                AddAttributePropertyDescriptor descriptor = new AddAttributePropertyDescriptor(originalPropertydescriptor);
                descriptor.AddAttribute(new LocalizedCategoryAttribute("XGrid_FrictionMapCategory"));

                return descriptor;
            }

            // Friction gets a null descriptor while the map type is Table, which removes it from
            // the result of this filter.
            if (originalPropertydescriptor.Name.Equals("Friction") && FrictionMapTableType == VMFrictionMapTypes.Table)
            {
                return null;
            }

            if (originalPropertydescriptor.Name.Equals("Table") && FrictionMapTableType == VMFrictionMapTypes.Constant)
            {
                return null;
            }

            // Every other property goes through the base class filtering unchanged.
            return base.FilterModify(originalPropertydescriptor);
        }

        protected override void ModifyContextMenuItems(torneTec.Visualization.PropertyGrid.ContextMenu.CustomContextMenuItems items, string propertyName)
        {
            // The null-conditional comparisons make a null property name fall through to the base
            // menu handling instead of throwing.
            if ((propertyName?.Equals("FrictionMapTableType") == true) || (propertyName?.Equals("Table") == true))
            {
                // No context menu if property FrictionMapTableType or Table selected
                return;
            }

            base.ModifyContextMenuItems(items, propertyName);
        }

        /// <summary>
        /// Calls resolved to this override report the wrapped map's type,
        /// FrictionMap&lt;RoadMapPoint&gt;, rather than VMRoadFrictionMap.
        /// </summary>
        public override Type GetType()
        {
            return encapsulatedObject.GetType();
        }

        public override bool ReadMATFile(string filePath)
        {
            // The map's success flag is returned unchanged; this wrapper adds no handling of its
            // own around the read.
            return encapsulatedObject.ReadMATFile(filePath);
        }

        public override void RemoveDRow(int position)
        {
            encapsulatedObject.RemoveDRow(position);
        }

        public override void RemoveSColumn(int position)
        {
            encapsulatedObject.RemoveSColumn(position);
        }

        public override bool InsertSColumn(double newValue)
        {
            // The insert result comes from the map itself; no validation or notification is added
            // here beyond the wrapped map's own events.
            return encapsulatedObject.InsertSColumn(newValue);
        }

        public override bool InsertDRow(double newValue)
        {
            return encapsulatedObject.InsertDRow(newValue);
        }

        private void InitializeTextureSelector()
        {
            textureSelector.SelectedItem = (int)encapsulatedObject.FrictionMapTextureType;
            // Runs once from the constructor, so the friction-map image group is added exactly
            // once per instance.
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.FrictionMap));
        }

        #endregion
    }
}

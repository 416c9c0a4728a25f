/*
 * View model that exposes a TrapezoidHeightMap surface to the XGrid property grid as a VMSurface.
 * Its properties forward to the wrapped map, some through casts to HeightSineMap, RegionMap or
 * NamedElement, and changes raised by the map are passed on under the same property name.
 * FilterModify runs on each property descriptor the grid asks for and adds the trapezoid category
 * to a fixed set of properties, so inherited sine-map settings appear next to the trapezoid ones.
 * Create wraps a new map, and Copy wraps a new map filled by CopyFrom, so copies never share the
 * original's data object.
 */
using System;
using XGrid = torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.RoadGenerator.Data;
using System.ComponentModel;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Viewmodel für Surface-Objekte 
    /// </summary>
    [Serializable]
    public class VMTrapezoidHeightMap : VMSurface
    {
        /// <summary>
        /// Set only in the constructor; every property below reads or writes this one instance.
        /// </summary>
        private TrapezoidHeightMap m_encapsulatedObject;

        /// <summary>
        /// Erstellt ein neuse VMSurface
        /// </summary>
        /// <param name="trapezoidHeightMap"></param>
        public VMTrapezoidHeightMap(TrapezoidHeightMap trapezoidHeightMap)
        {
            m_encapsulatedObject = trapezoidHeightMap;
            // A null argument fails here. The handler keeps this view model attached to the map's
            // PropertyChanged event from now on.
            m_encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        /// <summary>
        /// Gets und sets den Angle im VMTrapezoidHeightMap
        /// </summary>
        [XGrid.LocalizedDisplayName("XGrid_TrapezoidHeightMapAngle")]
        [HelpID(528482409)]
        [UnitAttribute("°")]
        [XGrid.LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [XGrid.LocalizedDescription("XGrid_TrapezoidHeightMapAngleDescription")]
        [StringFormatAttribute("{0:0.##}")]
        [SortOrder(7)]
        public double Angle
        {
            get
            {
                return m_encapsulatedObject.Angle;
            }
            set
            {
                // Angle is a direct pass-through with no range check here; the degree unit comes
                // only from the attribute.
                m_encapsulatedObject.Angle = value;
            }
        }


        #region Properties



        /// <summary>
        /// Gets und sets die Distance des HeightSineMaps
        /// </summary>
        [SortOrder(15)]
        [XGrid.LocalizedCategory("XGrid_HeightSineMapCategory")]
        [XGrid.LocalizedDisplayName("XGrid_HeightSineMapDistance")]
        [HelpID(528482410)]
        [XGrid.LocalizedDescription("XGrid_HeightSineMapDistanceDescription")]
        [UnitAttribute("m")]
        [StringFormatAttribute("{0:0.##}")]
        public double Distance
        {
            get
            {
                // Distance, Height, ProfileCount, ProfileLength and MaxProfileCount read the map
                // through a HeightSineMap cast; FilterModify later gives these the trapezoid
                // category as well.
                return ((HeightSineMap)m_encapsulatedObject).Distance;
            }

            set
            {
                ((HeightSineMap)m_encapsulatedObject).Distance = value;
            }
        }

        internal override BaseMap EncapsulatedObject
        {
            // Gives VMSurface code the wrapped map as a BaseMap without knowing its concrete type.
            get { return m_encapsulatedObject; }
        }

        public override string Group
        {
            // Fixed group text, the same for every instance.
            get { return "Additional Height Profile"; }
        }

        /// <summary>
        /// Gets und sets die Height des HeightSineMaps
        /// </summary>
        [HelpID(528482411)]
        [UnitAttribute("m")]
        [StringFormatAttribute("{0:0.##}")]
        [XGrid.LocalizedCategory("XGrid_HeightSineMapCategory")]
        [XGrid.LocalizedDescription("XGrid_HeightSineMapHeightDescription")]
        [XGrid.LocalizedDisplayName("XGrid_HeightSineMapHeight")]
        [SortOrder(40)]
        public double Height
        {
            get
            {
                return ((HeightSineMap)m_encapsulatedObject).Height;
            }

            set
            {
                ((HeightSineMap)m_encapsulatedObject).Height = value;
            }
        }

        /// <summary>
        /// Gets die Height die durch den Trapez erreicht werden soll
        /// </summary>
        [SortOrder(9)]
        [XGrid.LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [XGrid.LocalizedDisplayName("XGrid_TrapezoidHeightMapHeightReached")]
        [HelpID(528482412)]
        [XGrid.LocalizedDescription("XGrid_TrapezoidHeightMapHeightReachedDescription")]
        [UnitAttribute("m")]
        [StringFormatAttribute("{0:0.##}")]
        public double HeightReached
        {
            get
            {
                // Getter only, so the grid shows the reached height but cannot set it.
                return m_encapsulatedObject.HeightReached;
            }
        }

        /// <summary>
        /// Gets und sets die Length der Surface
        /// </summary>
        [XGrid.LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [XGrid.LocalizedDisplayName("XGrid_HeightSineMapLength")]
        [XGrid.LocalizedDescription("XGrid_HeightSineMapLengthDescription")]
        [HelpID(528482413)]
        [ReadOnly(false)]
        public override double Length
        {
            get
            {
                // The ReadOnly(false) attribute marks Length as editable in the grid; the value
                // goes to the map through a RegionMap cast.
                return ((RegionMap)m_encapsulatedObject).Length;
            }
            set
            {
                ((RegionMap)m_encapsulatedObject).Length = value;
            }
        }

        public override string MapType
        {
            get
            {
                // Display text for the map type comes from the GUI resources, so it follows the
                // current resource culture.
                return GUI.Properties.Resources.Surface_Type_TrapezoidHeightMap;
            }
        }

        /// <summary>
        /// Gets die MaxProfileCount des HeightSineMaps
        /// </summary>
        [SortOrder(10)]
        [XGrid.LocalizedCategory("XGrid_HeightSineMapCategory")]
        [XGrid.LocalizedDisplayName("XGrid_HeightSineMapMaxProfileCount")]
        [HelpID(528482414)]
        [XGrid.LocalizedDescription("XGrid_HeightSineMapMaxProfileCountDescription")]
        [StringFormatAttribute("{0:0.##}")]
        public int MaxProfileCount
        {
            get
            {
                // Getter only: the grid shows the maximum profile count as read-only, while
                // ProfileCount below can be edited.
                return ((HeightSineMap)m_encapsulatedObject).MaxProfileCount;
            }
        }

        /// <summary>
        /// Gets und sets den Name der Surface.
        /// </summary>
        public override string Name
        {
            // Name is read and written through the NamedElement cast of the same wrapped map.
            get { return ((NamedElement)m_encapsulatedObject).Name; }
            set
            {
                ((NamedElement)m_encapsulatedObject).Name = value;
            }
        }

        /// <summary>
        /// Gets und sets die ProfileCount des HeightSineMaps
        /// </summary>
        [SortOrder(20)]
        [XGrid.LocalizedCategory("XGrid_HeightSineMapCategory")]
        [XGrid.LocalizedDisplayName("XGrid_HeightSineMapProfileCount")]
        [HelpID(528482415)]
        [XGrid.LocalizedDescription("XGrid_HeightSineMapProfileCountDescription")]
        [StringFormatAttribute("{0:0.##}")]
        public int ProfileCount
        {
            get
            {
                // Writes go straight to the map with no range check here.
                return ((HeightSineMap)m_encapsulatedObject).ProfileCount;
            }
            set
            {
                ((HeightSineMap)m_encapsulatedObject).ProfileCount = value;
            }
        }

        /// <summary>
        /// Gets und sets die ProfileLength des HeightSineMaps
        /// </summary>
        [SortOrder(30)]
        [XGrid.LocalizedCategory("XGrid_HeightSineMapCategory")]
        [XGrid.LocalizedDisplayName("XGrid_HeightSineMapProfileLength")]
        [HelpID(528482416)]
        [XGrid.LocalizedDescription("XGrid_HeightSineMapProfileLengthDescription")]
        [UnitAttribute("m")]
        [StringFormatAttribute("{0:0.##}")]
        public double ProfileLength
        {
            get
            {
                // Value is in metres, as the Unit attribute declares.
                return ((HeightSineMap)m_encapsulatedObject).ProfileLength;
            }
            set
            {
                ((HeightSineMap)m_encapsulatedObject).ProfileLength = value;
            }
        }


        /// <summary>
        /// Gets die ShowInformation der Element
        /// </summary>
        [XGrid.LocalizedDisplayName("XGrid_TrapezoidHeightMapShowInformation")]
        [XGrid.LocalizedDescription("XGrid_TrapezoidHeightMapShowInformationDescription")]
        [HelpID(528482417)]
        [XGrid.LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [SortOrder(5)]
        public VMInformationImage ShowInformation
        {
            get
            {
                // Each read builds a new VMInformationImage around the map's current
                // ShowInformation value.
                return new VMInformationImage(((HeightSineMap)m_encapsulatedObject).ShowInformation);
            }
        }

        /// <summary>
        /// Gets und sets die StartPoint des VMSurface
        /// </summary>        
        public override VMSurfacePoint StartPoint
        {
            get
            {
                // Each read wraps the map's start point in a new VMSurfacePoint, so the returned
                // object is not cached.
                return new Road.VMSurfacePoint(EncapsulatedObject.StartPoint);
            }
            set
            {
                // A null value fails here, because the setter reads value.EncapsulatedObject
                // before assigning it.
                m_encapsulatedObject.StartPoint = value.EncapsulatedObject;
            }
        }

        /// <summary>
        /// Gets die Type der Surface 
        /// </summary>
        [XGrid.LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        public override MapTypes Type
        {
            get
            {
                // Always reports TrapezoidHeightMap, whatever the wrapped instance holds.
                return MapTypes.TrapezoidHeightMap;
            }
        }

        /// <summary>
        /// Gets und sets die Width der Surface
        /// </summary>
        [XGrid.LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [ReadOnly(false)]
        public override double Width
        {
            get
            {
                // Marked editable by ReadOnly(false) and written through the RegionMap cast.
                return ((RegionMap)m_encapsulatedObject).Width;
            }
            set
            {
                ((RegionMap)m_encapsulatedObject).Width = value;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Erstellt das VMSurface
        /// </summary>
        public static VMTrapezoidHeightMap Create()
        {
            // Create builds a new map with its default values and wraps it.
            TrapezoidHeightMap surface = new TrapezoidHeightMap();

            return new VMTrapezoidHeightMap(surface);
        }
        /// <summary>
        /// Erstellt eine Kopie des VMSurface-Objekts
        /// </summary>
        public override VMSurface Copy()
        {
            TrapezoidHeightMap copyObject = new TrapezoidHeightMap();
            // The copy gets its own TrapezoidHeightMap filled by CopyFrom, so editing the copy
            // leaves the source map unchanged.
            copyObject.CopyFrom(m_encapsulatedObject);

            return new VMTrapezoidHeightMap(copyObject);
        }

        void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the map's property name unchanged, so a Height change on the map is
            // reported as Height here.
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Das Properties für Trapezoid ausgeben für Xgrid
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor OriginalPropertydescriptor)
        {
            // A null descriptor is passed back as it is, without calling the base filter.
            if (OriginalPropertydescriptor == null)
            {
                return OriginalPropertydescriptor;
            }
            // Names are compared exactly and with case sensitivity; any other property, such as
            // Angle or HeightReached, goes to base.FilterModify instead.
            if (OriginalPropertydescriptor.Name.Equals("Name") ||
                OriginalPropertydescriptor.Name.Equals("StartPoint") ||
                OriginalPropertydescriptor.Name.Equals("Length") ||
                OriginalPropertydescriptor.Name.Equals("Width") ||
                OriginalPropertydescriptor.Name.Equals("Height") ||
                OriginalPropertydescriptor.Name.Equals("ProfileLength") ||
                OriginalPropertydescriptor.Name.Equals("ProfileCount") ||
                OriginalPropertydescriptor.Name.Equals("Distance") ||
                OriginalPropertydescriptor.Name.Equals("MaxProfileCount"))
            {
                // The original descriptor is wrapped rather than changed, so the new attribute
                // applies only to the descriptor returned here.
                AddAttributePropertyDescriptor propertyDescriptor = new AddAttributePropertyDescriptor(OriginalPropertydescriptor);
                // Height, for example, is declared under the sine-map category and is given the
                // trapezoid category here as well.
                propertyDescriptor.AddAttribute(new XGrid.LocalizedCategoryAttribute("XGrid_TrapezoidHeightMapCategory"));
                return propertyDescriptor;
            }
            // Each descriptor not in the list gets whatever handling VMSurface applies.
            return base.FilterModify(OriginalPropertydescriptor);
        }

        public override Type GetType()
        {
            // Returns the runtime type of the wrapped map, not the type of this view model.
            return m_encapsulatedObject.GetType();
        }

        #endregion
    }
}

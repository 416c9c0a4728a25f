using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;
       
namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// A trapezoid height map view model.
    /// </summary>
    [Serializable]
    public class VMRoadTrapezoidHeightMap : VMRoadSurface
    {
        /// <summary>
        /// The trapezoid height map encapsulated in this view model.
        /// </summary>
        private TrapezoidHeightMap<RoadMapPoint> encapsulatedObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadTrapezoidHeightMap"/> class.
        /// </summary>
        /// <param name="trapezoidHeightMap">The trapezoid height map to encapsulate.</param>
        public VMRoadTrapezoidHeightMap(TrapezoidHeightMap<RoadMapPoint> trapezoidHeightMap)
            : base(trapezoidHeightMap)
        {
            encapsulatedObject = trapezoidHeightMap;
            // The map's event holds a reference to this view model until Dispose unsubscribes, so
            // an undisposed view model stays alive as long as the map does.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        /// <summary>
        /// Gets the angle.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_TrapezoidHeightMapAngleDescription")]
        [LocalizedDisplayName("XGrid_TrapezoidHeightMapAngle")]
        [SortOrder(7)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("°")]
        [HelpID(528482502)]
        public double Angle
        {
            // Angle lives directly on TrapezoidHeightMap, so no cast is needed, unlike the
            // HeightSineMap members.
            get { return encapsulatedObject.Angle; }
            set { encapsulatedObject.Angle = value; }
        }

        /// <summary>
        /// Gets the group name of the surface (e.g.height, grip or lateral force)
        /// </summary>
        public override string Group { get; } = Resources.Label_SurfaceGroup_Height;

        /// <summary>
        /// Gets the distance.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapDistanceDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapDistance")]
        [SortOrder(15)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("m")]
        [HelpID(528482503)]
        public double Distance
        {
            // Distance, Height, MaxProfileCount, ProfileCount and ProfileLength cast the map to
            // HeightSineMap<RoadMapPoint>. They rely on TrapezoidHeightMap deriving from it, and
            // the cast throws InvalidCastException if it does not.
            get { return ((HeightSineMap<RoadMapPoint>)encapsulatedObject).Distance; }
            set { ((HeightSineMap<RoadMapPoint>)encapsulatedObject).Distance = value; }
        }

        /// <summary>
        /// Gets the encapsulated map.
        /// </summary>
        internal override Map<RoadMapPoint> EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        /// <summary>
        /// Gets the height.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapHeightDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapHeight")]
        [SortOrder(40)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("m")]
        [HelpID(528482504)]
        public double Height
        {
            get { return ((HeightSineMap<RoadMapPoint>)encapsulatedObject).Height; }
            set { ((HeightSineMap<RoadMapPoint>)encapsulatedObject).Height = value; }
        }

        /// <summary>
        /// Gets the height reached.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_TrapezoidHeightMapHeightReachedDescription")]
        [LocalizedDisplayName("XGrid_TrapezoidHeightMapHeightReached")]
        [SortOrder(9)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("m")]
        [HelpID(528482505)]
        public double HeightReached
        {
            // The map supplies this value, and it changes in the grid only through the
            // HeightReached notification raised in the change handler.
            get { return encapsulatedObject.HeightReached; }
        }

        /// <summary>
        /// Gets the length.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapLengthDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapLength")]
        [ReadOnly(false)]
        [HelpID(528482506)]
        public override double Length
        {
            // Length and Width cast to RegionMap<RoadMapPoint>, so the map must derive from it.
            // ReadOnly(false) keeps them editable in the grid.
            get { return ((RegionMap<RoadMapPoint>)encapsulatedObject).Length; }
            set { ((RegionMap<RoadMapPoint>)encapsulatedObject).Length = value; }
        }

        /// <summary>
        /// Gets the type of the map (e.g road or surface).
        /// </summary>
        public override string MapType
        {
            // The label comes from resources, so it follows the UI culture and is not a stable
            // key. Use Type for comparisons.
            get { return Resources.Surface_Type_TrapezoidHeightMap; }
        }

        /// <summary>
        /// Gets the maximum profile count.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapMaxProfileCountDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapMaxProfileCount")]
        [SortOrder(10)]
        [StringFormatAttribute("{0:0.##}")]
        [HelpID(528482507)]
        public int MaxProfileCount
        {
            get { return ((HeightSineMap<RoadMapPoint>)encapsulatedObject).MaxProfileCount; }
        }

        /// <summary>
        /// Gets or sets the name of the map.
        /// </summary>
        /// <value>
        /// The name of the map.
        /// </value>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [HelpID(503316490)]
        public override string Name
        {
            get { return encapsulatedObject.Name; }
            set { encapsulatedObject.Name = value; }
        }

        /// <summary>
        /// Gets the profile count.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapProfileCountDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapProfileCount")]
        [SortOrder(20)]
        [StringFormatAttribute("{0:0.##}")]
        [HelpID(528482508)]
        public int ProfileCount
        {
            get { return ((HeightSineMap<RoadMapPoint>)encapsulatedObject).ProfileCount; }
            set { ((HeightSineMap<RoadMapPoint>)encapsulatedObject).ProfileCount = value; }
        }

        /// <summary>
        /// Gets the profile length.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_HeightSineMapProfileLengthDescription")]
        [LocalizedDisplayName("XGrid_HeightSineMapProfileLength")]
        [SortOrder(30)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("m")]
        [HelpID(528482509)]
        public double ProfileLength
        {
            get { return ((HeightSineMap<RoadMapPoint>)encapsulatedObject).ProfileLength; }
            set { ((HeightSineMap<RoadMapPoint>)encapsulatedObject).ProfileLength = value; }
        }

        /// <summary>
        /// Gets the show information.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [LocalizedDescription("XGrid_TrapezoidHeightMapShowInformationDescription")]
        [LocalizedDisplayName("XGrid_TrapezoidHeightMapShowInformation")]
        [SortOrder(5)]
        [HelpID(528482510)]
        public VMInformationImage ShowInformation
        {
            // This returns the shared static image, so changes to it show on all instances.
            get { return infoImage; }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [HelpID(528482578)]
        public override MapTypes Type
        {
            get { return MapTypes.TrapezoidHeightMap; }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        [LocalizedCategory("XGrid_TrapezoidHeightMapCategory")]
        [ReadOnly(false)]
        [HelpID(528482579)]
        public override double Width
        {
            get { return ((RegionMap<RoadMapPoint>)encapsulatedObject).Width; }
            set { ((RegionMap<RoadMapPoint>)encapsulatedObject).Width = value; }
        }

        /// <summary>
        /// Creates this object.
        /// </summary>
        /// <returns>A <see cref="VMRoadTrapezoidHeightMap"/>.</returns>
        public static VMRoadTrapezoidHeightMap Create()
        {
            // The map is created with its default constructor values; the view model only wraps it
            // and does not set any values itself.
            TrapezoidHeightMap<RoadMapPoint> trapezoidHeightMap = new TrapezoidHeightMap<RoadMapPoint>();
            return new VMRoadTrapezoidHeightMap(trapezoidHeightMap);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                // Unsubscribe before the base cleanup so that no change raised during or after
                // disposal reaches this view model.
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        /// <summary>
        /// Handles the PropertyChanged event of the encapsulatedObject.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every map change is forwarded under the same name, which relies on these wrapper
            // properties sharing names with the map's properties.
            FirePropertyChangedEvent(e.PropertyName);
            // HeightReached has no setter and the map never raises a change for it here, so a
            // Height change also raises HeightReached. This lets the grid refresh the read-only
            // value. Other inputs that might affect it raise no extra event.
            if (e.PropertyName.Equals("Height"))
                FirePropertyChangedEvent("HeightReached");
        }


        /// <summary>
        /// Provides the ability to change the automatically generated property list.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // RelativeStartPoint is inherited and would otherwise appear outside this map's
            // category. It is wrapped only to add the trapezoid category, and all other
            // descriptors go unchanged to the base filter.
            if (originalPropertydescriptor.Name.Equals("RelativeStartPoint"))
            {
                AddAttributePropertyDescriptor protertydescriptor = new AddAttributePropertyDescriptor(originalPropertydescriptor);
                protertydescriptor.AddAttribute(new LocalizedCategoryAttribute("XGrid_TrapezoidHeightMapCategory"));
                return protertydescriptor;
            }

            return base.FilterModify(originalPropertydescriptor);
        }

        /// <summary>
        /// The Type of the encapsulated Object.
        /// </summary>
        /// <returns>
        /// A Type instance that represents the type instance
        /// </returns>
        public override System.Type GetType()
        {
            // This reports the map's type, TrapezoidHeightMap<RoadMapPoint>, rather than the view
            // model's type. Object.GetType is not virtual, so a call through an object reference
            // still returns VMRoadTrapezoidHeightMap; only calls through this hierarchy see the
            // map type.
            return encapsulatedObject.GetType();
        }

        /// <summary>
        /// This is static, so one image instance is shared by every trapezoid view model and is
        /// never rebuilt per map.
        /// </summary>
        private static VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Bumps_Trapez);
    }
}

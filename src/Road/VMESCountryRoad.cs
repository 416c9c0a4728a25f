using System;
using System.Linq;
using System.ComponentModel;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Provides a predefined definition of a <see cref="Road"/> <see cref="Environment"/> Section.
    /// </summary>
    [Serializable]
    public class VMESCountryRoad : VMESPredefined
    {
        private ESPredefined encapsulatedObject;
        private IRoad road;

        /// <summary>
        /// Initializes a new instance of the <see cref="VMESCountryRoad"/> class.
        /// </summary>
        /// <param name="environmentSection">The <see cref="ESPredefined"/> to encapsulate.</param>
        public VMESCountryRoad(ESPredefined environmentSection) : base(environmentSection)
        {
            encapsulatedObject = environmentSection;

            // Subscriptions need a non-null section and non-null ReflectorPost, Forest and
            // ScenerySectionFloor children, or the constructor throws. Dispose removes these same
            // four handlers, so any handler added here must also be removed there.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            encapsulatedObject.ReflectorPost.PropertyChanged += ReflectorPostOnPropertyChanged;
            encapsulatedObject.Forest.PropertyChanged += ForestOnPropertyChanged;
            encapsulatedObject.ScenerySectionFloor.PropertyChanged += ScenerySectionFloorOnPropertyChanged;
            
            // Each pair links a property name exposed here to the property of the given child
            // object, for example ForestWidth to ScenerySectionFloor.Width. The names are plain
            // strings, so renaming a property on either side means editing the matching pair.
            ExtendMapping("ForestWidth", "Width", encapsulatedObject?.ScenerySectionFloor);
            ExtendMapping("ForestDensity", "ForestDensityType", encapsulatedObject?.Forest);
            ExtendMapping("ReflectorPostDistanceToRoad", "DistanceToRoad", encapsulatedObject?.ReflectorPost);
            ExtendMapping("ReflectorPostInitialOffset", "InitialOffset", encapsulatedObject?.ReflectorPost);
            ExtendMapping("ReflectorPostInterval", "Interval", encapsulatedObject?.ReflectorPost);
            ExtendMapping("ReflectorPostEnabled", "Enabled", encapsulatedObject?.ReflectorPost);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VMESCountryRoad"/> class.
        /// </summary>
        /// <param name="environmentSection">The <see cref="ESPredefined"/> to encapsulate.</param>
        /// <param name="road">The <see cref="Road"/>.</param>
        public VMESCountryRoad(ESPredefined environmentSection, ref torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Road road) : this(environmentSection)
        {
            // Only the reference is copied into the field. Later reassigning the caller's variable
            // does not reach this instance.
            this.road = road;
        }

        /// <summary>
        /// Gets or sets the density of the <see cref="Forest" />.
        /// </summary>
        /// <value>The density of the <see cref="Forest" />.</value>
        [DependencyInvokeBinding("ForestEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionForestCategory", 20)]
        [LocalizedDescription("XGrid_ForestDensityDescription")]
        [LocalizedDisplayName("XGrid_ForestDensity")]
        [SortOrder(90)]
        [HelpID(528482384)]
        public ForestDensityType ForestDensity
        {
            get
            {
                return encapsulatedObject.Forest.ForestDensityType;
            }
            set
            {
                encapsulatedObject.Forest.ForestDensityType = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Forest" /> is enabled.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if <see cref="Forest" /> is enabled; otherwise, <see langword="false" />.
        /// </value>
        [LocalizedCategory("XGrid_ScenerySectionForestCategory", 20)]
        [LocalizedDescription("XGrid_ForestEnabledDescription")]
        [LocalizedDisplayName("XGrid_ForestEnabled")]
        [SortOrder(100)]
        [HelpID(528482385)]
        public bool ForestEnabled
        {
            get
            {
                return encapsulatedObject.ForestEnabled;
            }
            set
            {
                encapsulatedObject.ForestEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>The width.</value>
        [DependencyInvokeBinding("ForestEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionForestCategory", 20)]
        [LocalizedDescription("XGrid_ForestWidthDescription")]
        [LocalizedDisplayName("XGrid_ForestWidth")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482386)]
        public double ForestWidth
        {
            get
            {
                return encapsulatedObject.ScenerySectionFloor.Width;
            }
            set
            {
                encapsulatedObject.ScenerySectionFloor.Width = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance of the <see cref="ReflectorPost"/> to the <see cref="Road"/>.
        /// </summary>
        /// <value>
        /// The distance.
        /// </value>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostDistanceToRoadDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostDistanceToRoad")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482387)]
        public double ReflectorPostDistanceToRoad
        {
            get
            {
                return encapsulatedObject.ReflectorPost.DistanceToRoad;
            }
            set
            {
                encapsulatedObject.ReflectorPost.DistanceToRoad = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="ReflectorPost"/> is enabled.
        /// </summary>
        /// <value>
        /// <see langword="true" /> if <see cref="ReflectorPost"/> is enabled; otherwise, <see langword="false" />.
        /// </value>
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostEnabledDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostEnabled")]
        [SortOrder(100)]
        [HelpID(528482388)]
        public bool ReflectorPostEnabled
        {
            get
            {
                return encapsulatedObject.ReflectorPost.Enabled;
            }
            set
            {
                encapsulatedObject.ReflectorPost.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        /// <value>The offset.</value>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostInitialOffsetDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostInitialOffset")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482389)]
        public double ReflectorPostInitialOffset
        {
            get
            {
                return encapsulatedObject.ReflectorPost.InitialOffset;
            }
            set
            {
                encapsulatedObject.ReflectorPost.InitialOffset = value;
            }
        }

        /// <summary>
        /// Gets or sets the interval.
        /// </summary>
        /// <value>The interval.</value>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostIntervalDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostInterval")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482390)]
        public double ReflectorPostInterval
        {
            get
            {
                return encapsulatedObject.ReflectorPost.Interval;
            }
            set
            {
                encapsulatedObject.ReflectorPost.Interval = value;
            }
        }

        /// <summary>
        /// Generates all shapes defined by the <see cref="ReflectorPost"/>.
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [ActionButton("Generate Shapes", ActionButtonType.Button)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_GenerateShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [HelpID(528482809)]
        public bool GenerateReflectorPostShapes
        {
            get
            {
                // The getter always returns true. The value exists only so the grid can present
                // the property as an action button.
                return true;
            }

            set
            {
                // The assigned value is ignored, because the setter acts as the button action.
                // Nothing is generated while reflector posts are disabled.
                if (ReflectorPostEnabled)
                {
                    // The field road is set only by the two-argument constructor, so instances
                    // built through Create() pass it unset. It is passed by ref, so GenerateShapes
                    // may replace the stored road.
                    encapsulatedObject.ReflectorPost.GenerateShapes(ref road, encapsulatedObject);
                }
            }
        }

        /// <summary>
        /// Generates all shapes defined.
        /// </summary>
        [DependencyInvokeBinding("CanGenerateAnyShape", true)]
        [ActionButton("Generate All Shapes", ActionButtonType.Button)]
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_GenerateAllShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateAllShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [HelpID(528482810)]
        public bool GenerateAllShapes
        {
            get
            {
                return true;
            }

            set
            {
                // Reflector posts are the only generator this section has, so generating all
                // shapes runs just that one. The assigned value is ignored.
                GenerateReflectorPostShapes = true;
            }
        }

        /// <summary>
        /// Returns whether GenerateAllShapes is actionable.
        /// </summary>
        [Browsable(false)]
        public bool CanGenerateAnyShape
        {
            get
            {
                // This stays in step with GenerateAllShapes: it is true exactly when a generator
                // called there would run, and it drives that button's DependencyInvokeBinding.
                return ReflectorPostEnabled;
            }
        }

        /// <summary>
        /// Gets a <see cref="VMInformationImage"/> that promotes the visual representation of this object.
        /// </summary>
        public override VMInformationImage ShowInformation
        {
            get { return infoImage; }
        }

        /// <summary>
        /// Gets or sets the general definition and purpose of this section.
        /// </summary>
        /// <value>The definition type.</value>
        public override SceneryTypes Type
        {
            get
            {
                // The type always reads CountryRoad, whatever is stored in the encapsulated
                // section.
                return SceneryTypes.CountryRoad;
            }
            // Assignments are ignored, so a grid edit or a deserializer cannot change the section
            // type of this view model.
            set
            {
                // Intentional no implementation
            }
        }

        /// <summary>
        /// Gets the general definition of the scenery type. (use for view in XGrid only.)
        /// </summary>
        /// <value>The definition type for XGrid view.</value>
        /// <remarks>This is not the real value which is retrieved/saved from/to the <see cref="ESPredefined"/> object .</remarks>
        public override SceneryTypes TypeForXGrid 
        { 
            get
            {
                // This returns the same fixed value as Type, and it is used only for the grid
                // display.
                return SceneryTypes.CountryRoad;
            }
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <returns>A new <see cref="VMESCountryRoad"/> instance.</returns>
        public static VMESCountryRoad Create()
        {
            // A fresh country-road section is created, and this instance has no road until the
            // two-argument constructor is used instead.
            ESPredefinedCountryRoad environmentSection = new ESPredefinedCountryRoad();
            return new VMESCountryRoad(environmentSection);
        }

        /// <summary>
        /// The field is static, so every instance shares one image loaded from the resources.
        /// </summary>
        private static VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Scenery_Country);

        #region Event Handlers

        /// <summary>
        /// Processes the <see cref="PropertyChanged" /> event of the encapsulated object.
        /// </summary>
        /// <param name="sender">The encapsulated object.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names from the section itself are forwarded unchanged, so they must match property
            // names of this view model to refresh the grid.
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Processes the <see cref="PropertyChanged" /> event of the encapsulated object's <see cref="ReflectorPost"/> item.
        /// </summary>
        /// <param name="sender">The encapsulated object's <see cref="ReflectorPost"/> item.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        void ReflectorPostOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Child property names get a "ReflectorPost" prefix, so "Interval" is raised as
            // "ReflectorPostInterval", which matches the wrapper property of that name.
            FirePropertyChangedEvent("ReflectorPost" + e.PropertyName);
        }

        /// <summary>
        /// Processes the <see cref="PropertyChanged" /> event of the encapsulated object's <see cref="Forest"/> item.
        /// </summary>
        /// <param name="sender">The encapsulated object's <see cref="Forest"/> item.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        void ForestOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Prefixing would give "ForestForestDensityType", which no property here has, so this
            // name is mapped to ForestDensity explicitly.
            if (e.PropertyName == "ForestDensityType")
            {
                FirePropertyChangedEvent("ForestDensity");
            }
            else
            {
                // Other Forest names follow the prefix rule, for example "Enabled" becomes
                // "ForestEnabled".
                FirePropertyChangedEvent("Forest" + e.PropertyName);
            }
        }

        /// <summary>
        /// Processes the <see cref="PropertyChanged" /> event of the encapsulated object's <see cref="ScenerySectionFloor"/> item.
        /// </summary>
        /// <param name="sender">The encapsulated object's <see cref="ScenerySectionFloor"/> item.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        void ScenerySectionFloorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
           FirePropertyChangedEvent("ScenerySectionFloor" + e.PropertyName);
        }

        /// <summary>
        /// Overridable method to conditionally filter <see cref="PropertyDescriptor"/> elements
        /// changing some or all of their properties. By default calls the implementation of
        /// the base class.
        /// </summary>
        /// <param name="originalPropertydescriptor">The original <see cref="System.ComponentModel.PropertyDescriptor"/>
        /// to be modified and returned.</param>
        /// <returns>The modified <see cref="System.ComponentModel.PropertyDescriptor"/>.</returns>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // When shape conversion is disabled, returning null drops both generate buttons from
            // the property list. All other descriptors go through the base filter.
            if (!EnableShapeConversion && new[] { "GenerateAllShapes", "GenerateReflectorPostShapes" }.Contains(originalPropertydescriptor.Name))
            {
                return null;
            }

            return base.FilterModify(originalPropertydescriptor);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                // Unhooking these handlers stops the encapsulated section and its children from
                // keeping this view model alive or calling it after disposal.
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
                encapsulatedObject.ReflectorPost.PropertyChanged -= ReflectorPostOnPropertyChanged;
                encapsulatedObject.Forest.PropertyChanged -= ForestOnPropertyChanged;
                encapsulatedObject.ScenerySectionFloor.PropertyChanged -= ScenerySectionFloorOnPropertyChanged;
            }

            // The base is disposed last, after the handlers registered by this class are gone.
            base.Dispose();
        }

        #endregion
    }
}

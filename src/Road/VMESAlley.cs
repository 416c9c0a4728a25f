/*
 * Exposes an alley scenery section to the property grid by flattening its reflector post and tree
 * line sub-objects into prefixed properties such as ReflectorPostInterval and TreeLineEnabled. The
 * constructor subscribes to change events on the section and on both sub-objects, and registers
 * each flattened name against the sub-object property it reads. Dispose removes those same three
 * handlers. Sub-object events are re-raised under the prefixed names, so listeners see the names
 * this class exposes. Boolean action-button properties start shape generation when they are set,
 * using the road stored by the second constructor. FilterModify hides those buttons when shape
 * conversion is off.
 */
using System;
using System.ComponentModel;
using System.Linq;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// View Model for an Alley EnvironmentSection.
    /// </summary>
    [Serializable]
    public class VMESAlley : VMESPredefined
    {
        #region Private Fields

        /// <summary>
        /// Its ReflectorPost and TreeLine objects back every flattened property below. They are
        /// dereferenced without a null check in the constructor, in each accessor and in Dispose.
        /// </summary>
        private ESPredefined encapsulatedObject;
        /// <summary>
        /// Static, so one information image is created for the type and ShowInformation returns it
        /// for every alley instance.
        /// </summary>
        private static VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Scenery_Alley);
        /// <summary>
        /// Road handed to shape generation. Only the constructor that takes a road sets it, so
        /// instances built by Create or by the single-argument constructor keep null here. It is
        /// passed by ref, so GenerateShapes can replace the reference stored in this field.
        /// </summary>
        private IRoad road;
        #endregion

        #region Public Properties

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Distance to road.</para>
        /// <para>Unit: m</para>
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostDistanceToRoadDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostDistanceToRoad")]
        [RangeCheck(-1e6, 1e6)]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482472)]
        public double ReflectorPostDistanceToRoad
        {
            // Reads and writes go straight to the reflector post object; this class caches
            // nothing, so the grid always shows the model's current value.
            get { return encapsulatedObject.ReflectorPost.DistanceToRoad; }
            set { encapsulatedObject.ReflectorPost.DistanceToRoad = value; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Defines whether the reflector posts are enabled or not.</para>
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostEnabledDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostEnabled")]
        [SortOrder(100)]
        [Visualization.HelpID(528482473)]
        public bool ReflectorPostEnabled
        {
            get { return encapsulatedObject.ReflectorPost.Enabled; }
            set { encapsulatedObject.ReflectorPost.Enabled = value; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Initial offset.</para>
        /// <para>Unit: m</para>
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostInitialOffsetDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostInitialOffset")]
        [RangeCheck(-1e6, 1e6)]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482474)]
        public double ReflectorPostInitialOffset
        {
            get { return encapsulatedObject.ReflectorPost.InitialOffset; }
            set { encapsulatedObject.ReflectorPost.InitialOffset = value; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Interval.</para>
        /// <para>Unit: m</para>
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostIntervalDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostInterval")]
        [RangeCheck(-1e6, 1e6)]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482475)]
        public double ReflectorPostInterval
        {
            get { return encapsulatedObject.ReflectorPost.Interval; }
            set { encapsulatedObject.ReflectorPost.Interval = value; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Button to generate the shapes of the reflector posts.</para>
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [ActionButton("Generate Shapes", ActionButtonType.Default)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_GenerateShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [Visualization.HelpID(528482805)]
        public bool GenerateReflectorPostShapes
        {
            // Action-button pattern: the getter is a constant, and any assignment acts as the
            // button press, whatever value is assigned.
            get { return true; }
            set
            {
                // Checked here as well because GenerateAllShapes assigns this property directly,
                // whichever sections are enabled. With reflector posts disabled, a press does
                // nothing.
                if (ReflectorPostEnabled)
                {
                    // Passes the section itself as context and the road field by ref, so a road
                    // reference assigned inside GenerateShapes replaces the stored one.
                    encapsulatedObject.ReflectorPost.GenerateShapes(ref road, encapsulatedObject);
                }
            }
        }

        public override VMInformationImage ShowInformation
        {
            get { return infoImage; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Distance to road.</para>
        /// <para>Unit: m</para>
        /// </summary>
        [DependencyInvokeBinding("TreeLineEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionTreeLineCategory", 20)]
        [LocalizedDescription("XGrid_TreeLineDistanceToRoadDescription")]
        [LocalizedDisplayName("XGrid_TreeLineDistanceToRoad")]
        [RangeCheck(-1e6, 1e6)]
        [SortOrder(95)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482476)]
        public double TreeLineDistanceToRoad
        {
            get { return encapsulatedObject.TreeLine.DistanceToRoad; }
            set { encapsulatedObject.TreeLine.DistanceToRoad = value; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Defines whether the tree line is enabled or not.</para>
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionTreeLineCategory", 20)]
        [LocalizedDescription("XGrid_TreeLineEnabledDescription")]
        [LocalizedDisplayName("XGrid_TreeLineEnabled")]
        [SortOrder(100)]
        [Visualization.HelpID(528482806)]
        public bool TreeLineEnabled
        {
            get { return encapsulatedObject.TreeLine.Enabled; }
            set { encapsulatedObject.TreeLine.Enabled = value; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Initial offset.</para>
        /// <para>Unit: m</para>
        /// </summary>
        [DependencyInvokeBinding("TreeLineEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionTreeLineCategory", 20)]
        [LocalizedDescription("XGrid_TreeLineInitialOffsetDescription")]
        [LocalizedDisplayName("XGrid_TreeLineInitialOffset")]
        [RangeCheck(-1e6, 1e6)]
        [SortOrder(80)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482477)]
        public double TreeLineInitialOffset
        {
            get { return encapsulatedObject.TreeLine.InitialOffset; }
            set { encapsulatedObject.TreeLine.InitialOffset = value; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Interval.</para>
        /// <para>Unit: m</para>
        /// </summary>
        [DependencyInvokeBinding("TreeLineEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionTreeLineCategory", 20)]
        [LocalizedDescription("XGrid_TreeLineIntervalDescription")]
        [LocalizedDisplayName("XGrid_TreeLineInterval")]
        [RangeCheck(-1e6, 1e6)]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482478)]
        public double TreeLineInterval
        {
            get { return encapsulatedObject.TreeLine.Interval; }
            set { encapsulatedObject.TreeLine.Interval = value; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Button to generate the shapes of the tree line.</para>
        /// </summary>
        [DependencyInvokeBinding("TreeLineEnabled", true)]
        [ActionButton("Generate Shapes", ActionButtonType.Default)]
        [LocalizedCategory("XGrid_ScenerySectionTreeLineCategory", 20)]
        [LocalizedDescription("XGrid_GenerateShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [Visualization.HelpID(528482807)]
        public bool GenerateTreeLineShapes
        {
            get { return true; }
            set
            {
                // Same guard as the reflector post button: a press while the tree line is disabled
                // does nothing.
                if (TreeLineEnabled)
                {
                    encapsulatedObject.TreeLine.GenerateShapes(ref road, encapsulatedObject);
                }
            }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Button to generate all shapes of the scenery section.</para>
        /// </summary>
        [DependencyInvokeBinding("CanGenerateAnyShape", true)]
        [ActionButton("Generate All Shapes", ActionButtonType.Default)]
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_GenerateAllShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateAllShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [Visualization.HelpID(528482808)]
        public bool GenerateAllShapes
        {
            get { return true; }
            set
            {
                // Presses both buttons in turn, reflector posts first. Each setter checks its own
                // enabled flag, so with only TreeLineEnabled true, only tree line shapes are
                // generated.
                GenerateReflectorPostShapes = true;
                GenerateTreeLineShapes = true;
            }
        }

        /// <summary>
        /// Hidden from the grid; it is the flag named by the DependencyInvokeBinding on
        /// GenerateAllShapes. It is true when either sub-object is enabled.
        /// </summary>
        [Browsable(false)]
        public bool CanGenerateAnyShape
        {
            get { return ReflectorPostEnabled || TreeLineEnabled; }
        }

        /// <summary>
        /// <para>de: Elemente</para>
        /// <para>en: Type of scenery.</para>
        /// </summary>
        public override SceneryTypes Type
        {
            get
            {
                return SceneryTypes.Alley;
            }
            // Assignments are ignored; the scenery type of this view model is fixed to Alley.
            set
            {
            }
        }

        /// <inheritdoc/>
        public override SceneryTypes TypeForXGrid
        {
            get
            {
                return SceneryTypes.Alley;
            }
        }

        #endregion

        #region Constructors and Destructors

        /// <inheritdoc/>
        public VMESAlley(ESPredefined environmentSection) : base(environmentSection)
        {
            // The section and both of its sub-objects are dereferenced here, so a null section, or
            // one whose ReflectorPost or TreeLine is null, fails at construction.
            encapsulatedObject = environmentSection;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            // Separate handlers per sub-object are needed because both report the same property
            // names, such as Interval, and only the handler knows which prefix to add.
            encapsulatedObject.ReflectorPost.PropertyChanged += ReflectorPostOnPropertyChanged;
            encapsulatedObject.TreeLine.PropertyChanged += TreeLineOnPropertyChanged;

            // Each flattened view-model name is registered with the property name it maps to on
            // the sub-object. This is the inverse of the prefixing done in the sub-object event
            // handlers.
            ExtendMapping("ReflectorPostDistanceToRoad", "DistanceToRoad", encapsulatedObject?.ReflectorPost);
            ExtendMapping("ReflectorPostInitialOffset", "InitialOffset", encapsulatedObject?.ReflectorPost);
            ExtendMapping("ReflectorPostInterval", "Interval", encapsulatedObject?.ReflectorPost);
            ExtendMapping("ReflectorPostEnabled", "Enabled", encapsulatedObject?.ReflectorPost);

            ExtendMapping("TreeLineDistanceToRoad", "DistanceToRoad", encapsulatedObject?.TreeLine);
            ExtendMapping("TreeLineInitialOffset", "InitialOffset", encapsulatedObject?.TreeLine);
            ExtendMapping("TreeLineInterval", "Interval", encapsulatedObject?.TreeLine);
            ExtendMapping("TreeLineEnabled", "Enabled", encapsulatedObject?.TreeLine);
        }

        /// <summary>
        /// Chains to the main constructor, then stores the road. The ref parameter's reference is
        /// copied into the field, so a later replacement by GenerateShapes changes the field, not
        /// the caller's variable.
        /// </summary>
        public VMESAlley(ESPredefined environmentSection, ref global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Road road) : this(environmentSection)
        {
            this.road = road;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Creates a new view model that encapsulates a newly instantiated environment section.
        /// </summary>
        public static VMESAlley Create()
        {
            // Builds the alley-specific section type and wraps it without a road, so the road
            // field of this instance stays null.
            var encapsulatedObject = new ESPredefinedAlley();
            return new VMESAlley(encapsulatedObject);
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            // Removes the three handlers the constructor added before the base cleanup, so the
            // model objects no longer hold references to this view model through these events.
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
                encapsulatedObject.ReflectorPost.PropertyChanged -= ReflectorPostOnPropertyChanged;
                encapsulatedObject.TreeLine.PropertyChanged -= TreeLineOnPropertyChanged;
            }
            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        private void ReflectorPostOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Prefixes the sub-object property name so it matches this class's property. For
            // example, a change of Interval on the reflector post is raised as
            // ReflectorPostInterval.
            FirePropertyChangedEvent("ReflectorPost" + e.PropertyName);
        }

        private void TreeLineOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent("TreeLine" + e.PropertyName);
        }

        /// <inheritdoc/>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // When shape conversion is disabled, the three action buttons are dropped by returning
            // null. Every other descriptor, and every descriptor when conversion is enabled, goes
            // through the base filter.
            if (!EnableShapeConversion)
            {
                string[] list = { "GenerateAllShapes", "GenerateTreeLineShapes", "GenerateReflectorPostShapes" };
                if (list.Contains(originalPropertydescriptor.Name))
                {
                    return null;
                }
            }
            return base.FilterModify(originalPropertydescriptor);
        }

        #endregion
    }
}

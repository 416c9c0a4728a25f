/*
 * Wraps a predefined highway environment section for the property grid. Its guard rail, noise
 * barrier, reflector post, scenery floor and scenery kind settings appear as flat properties that
 * read and write straight through to the wrapped object or its children. The constructor
 * subscribes to change events on the section and on its three child objects, and the handlers
 * raise each change again under the matching flat name, so the grid sees one object changing. The
 * scenery kind is derived once from the Forest and Settlement flags when the wrapper is built, and
 * is written back to those flags when set. Action-button properties start shape generation against
 * the road reference held in a field, which only the two-argument constructor fills, and Dispose
 * removes the four subscriptions.
 */
using System;
using System.ComponentModel;
using System.Linq;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using SceneryHighwayTypes = torneTec.QuaraRia.RoadGenerator.GUI.Road.SceneryHighwayTypes;
using VMInformationImage = torneTec.QuaraRia.RoadGenerator.GUI.XGrid.VMInformationImage;
using RailingShapeGeneratorTypes = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ShapeObjectTypes;
using ESPredefined = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESPredefined;
using AreaType = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.AreaType;
using Properties = torneTec.QuaraRia.RoadGenerator.GUI.Properties;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// this represents a highway scenery object in roadgenerator's application view
    /// </summary>
    [Serializable]
    public class VMESHighway : VMESPredefined
    {
        #region .ctors

        /// <summary>
        /// initializes an instance of <see cref="VMESHighway"/> and encapsulates ESPredefined.
        /// for changed notification, all property changes of ESPredefined including its child's changes will be exposed through this object to the View
        /// </summary>
        /// <param name="environmentSection">the ESPredefined object that should be encapsulated</param>
        public VMESHighway(ESPredefined environmentSection)
            : base(environmentSection)
        {
            // Keeps the section as the concrete ESPredefined in this class's own field, because
            // every property below reaches the guard rail, noise barrier, reflector post, forest,
            // settlement and floor children through it; the same object is also handed to the base
            // constructor.
            this.encapsulatedObject = environmentSection;
            // These four subscriptions are the ones Dispose detaches, so adding a child
            // subscription here needs a matching removal there. The section and its ReflectorPost,
            // NoiseBarrier and GuardRail children must be non-null, since each is dereferenced
            // here without a check.
            this.encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
            // Each child gets its own handler so that its name can be put in front of the changed
            // property name: a change of ReflectorPost.Interval is raised again as
            // "ReflectorPostInterval", which is the name of the flat property below.
            this.encapsulatedObject.ReflectorPost.PropertyChanged += this.ReflectorPostOnPropertyChanged;
            this.encapsulatedObject.NoiseBarrier.PropertyChanged += this.NoiseBarrierOnPropertyChanged;
            this.encapsulatedObject.GuardRail.PropertyChanged += this.GuardRailOnPropertyChanged;

            // Forest is tested first, so if both Forest and Settlement are enabled the kind
            // becomes Forest. The result is kept in sceneryType and is not recomputed when those
            // flags are later changed by other code.
            if (this.encapsulatedObject.Forest.Enabled)
            {
                this.sceneryType = SceneryHighwayTypes.Forest;
            }
            else if (this.encapsulatedObject.Settlement.Enabled)
            {
                // Only AreaType.Urban gives City; every other area type gives Village. For
                // example, an enabled settlement with AreaType.Rural reads back as Village, and
                // setting Village writes Rural back.
                this.sceneryType = this.encapsulatedObject.Settlement.AreaType == AreaType.Urban ? SceneryHighwayTypes.City : SceneryHighwayTypes.Village;
            }
            else
            {
                // With neither flag enabled the kind is None, which the setter maps back to both
                // flags off.
                this.sceneryType = SceneryHighwayTypes.None;
            }

            // Each call pairs a flat name of this class with the property name on the child object
            // that holds the value, for example "NoiseBarrierHeight" with "Height" on
            // NoiseBarrier. The flat names follow the same child-name-plus-property pattern the
            // change handlers build, so a new flat property keeps that pattern and gets its own
            // mapping here.
            this.ExtendMapping("SceneryWidth", "Width", this.encapsulatedObject?.ScenerySectionFloor);
            this.ExtendMapping("ReflectorPostDistanceToRoad", "DistanceToRoad", this.encapsulatedObject?.ReflectorPost);
            this.ExtendMapping("ReflectorPostInitialOffset", "InitialOffset", this.encapsulatedObject?.ReflectorPost);
            this.ExtendMapping("ReflectorPostInterval", "Interval", this.encapsulatedObject?.ReflectorPost);
            this.ExtendMapping("ReflectorPostEnabled", "Enabled", this.encapsulatedObject?.ReflectorPost);
            // The noise barrier alone also maps Style; the reflector post has no terminal or
            // height mappings.
            this.ExtendMapping("NoiseBarrierStartTerminal", "StartTerminal", this.encapsulatedObject?.NoiseBarrier);
            this.ExtendMapping("NoiseBarrierEndTerminal", "EndTerminal", this.encapsulatedObject?.NoiseBarrier);
            this.ExtendMapping("NoiseBarrierDistanceToRoad", "DistanceToRoad", this.encapsulatedObject?.NoiseBarrier);
            this.ExtendMapping("NoiseBarrierHeight", "Height", this.encapsulatedObject?.NoiseBarrier);
            this.ExtendMapping("NoiseBarrierInitialOffset", "InitialOffset", this.encapsulatedObject?.NoiseBarrier);
            this.ExtendMapping("NoiseBarrierInterval", "Interval", this.encapsulatedObject?.NoiseBarrier);
            this.ExtendMapping("NoiseBarrierEnabled", "Enabled", this.encapsulatedObject?.NoiseBarrier);
            this.ExtendMapping("NoiseBarrierStyle", "Style", this.encapsulatedObject?.NoiseBarrier);
            this.ExtendMapping("GuardRailStartTerminal", "StartTerminal", this.encapsulatedObject?.GuardRail);
            this.ExtendMapping("GuardRailEndTerminal", "EndTerminal", this.encapsulatedObject?.GuardRail);
            this.ExtendMapping("GuardRailDistanceToRoad", "DistanceToRoad", this.encapsulatedObject?.GuardRail);
            this.ExtendMapping("GuardRailHeight", "Height", this.encapsulatedObject?.GuardRail);
            this.ExtendMapping("GuardRailInitialOffset", "InitialOffset", this.encapsulatedObject?.GuardRail);
            this.ExtendMapping("GuardRailInterval", "Interval", this.encapsulatedObject?.GuardRail);
            this.ExtendMapping("GuardRailEnabled", "Enabled", this.encapsulatedObject?.GuardRail);
        }

        /// <summary>
        /// initializes an instance of <see cref="VMESHighway"/> and encapsulates ESPredefined.
        /// for changed notification, all property changes of ESPredefined including its child's changes will be exposed through this object to the View
        /// this constructor also sets the IRoad instance for generation of new shape objects for guardrail, noise borders and reflector posts
        /// </summary>
        /// <param name="environmentSection">the ESPredefined object that should be encapsulated</param>
        /// <param name="road">the reference to an IRoad instance that will be used for shape object generation</param>
        public VMESHighway(ESPredefined environmentSection, ref ScenarioManagement.ScenarioAccess.Data.Road.Road road)
            : this(environmentSection)
        {
            // The road arrives by ref, but only its current reference is copied into the field, so
            // a later reassignment of the caller's variable is not seen here. The field is itself
            // passed by ref to the generate calls. With the one-argument constructor, as used by
            // Create, the field stays null.
            this.road = road;
        }

        #endregion

        #region Properties

        #region property decoration

        /// <summary>
        /// Reads and writes GuardRail.DistanceToRoad directly, holding no copy here. Input is
        /// bounded to minus to plus 1,000,000, and the format "{0:0.##}" shows at most two
        /// decimals: 3.14159 is shown as "3.14" and 4.0 as "4". Like every guard rail property
        /// except the flag itself, it is bound to GuardRailEnabled with the value true.
        /// </summary>
        [DependencyInvokeBinding("GuardRailEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GuardRailDistanceToRoadDescription")]
        [LocalizedDisplayName("XGrid_GuardRailDistanceToRoad")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482580)]
        public double GuardRailDistanceToRoad
        {
            get
            {
                return this.encapsulatedObject.GuardRail.DistanceToRoad;
            }

            set
            {
                this.encapsulatedObject.GuardRail.DistanceToRoad = value;
            }
        }

        /// <summary>
        /// The flag that the other guard rail properties are bound to. It also gates both guard
        /// rail generate buttons and feeds CanGenerateAnyShape. Its sort order of 100 is the
        /// highest in the category.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GuardRailEnabledDescription")]
        [LocalizedDisplayName("XGrid_GuardRailEnabled")]
        [SortOrder(100)]
        [HelpID(528482581)]
        public bool GuardRailEnabled
        {
            get
            {
                return this.encapsulatedObject.GuardRail.Enabled;
            }

            set
            {
                this.encapsulatedObject.GuardRail.Enabled = value;
            }
        }

        /// <summary>
        /// The terminal lengths carry a metre unit but, unlike the distance, height, offset and
        /// interval values, have no range check and no display format.
        /// </summary>
        [DependencyInvokeBinding("GuardRailEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GuardRailEndTerminalDescription")]
        [LocalizedDisplayName("XGrid_GuardRailEndTerminal")]
        [SortOrder(35)]
        [Unit("m")]
        [HelpID(528482582)]
        public double GuardRailEndTerminal
        {
            get
            {
                return this.encapsulatedObject.GuardRail.EndTerminal;
            }

            set
            {
                this.encapsulatedObject.GuardRail.EndTerminal = value;
            }
        }

        /// <summary>
        /// Passes straight through to GuardRail.Height, with the same bounds and two-decimal format
        /// as the distance.
        /// </summary>
        [DependencyInvokeBinding("GuardRailEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GuardRailHeightDescription")]
        [LocalizedDisplayName("XGrid_GuardRailHeight")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(55)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482583)]
        public double GuardRailHeight
        {
            get
            {
                return this.encapsulatedObject.GuardRail.Height;
            }

            set
            {
                this.encapsulatedObject.GuardRail.Height = value;
            }
        }

        /// <summary>
        /// The guard rail and the noise barrier sort the initial offset at 70 and the interval at
        /// 60, while the reflector post uses the opposite order.
        /// </summary>
        [DependencyInvokeBinding("GuardRailEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GuardRailInitialOffsetDescription")]
        [LocalizedDisplayName("XGrid_GuardRailInitialOffset")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482584)]
        public double GuardRailInitialOffset
        {
            get
            {
                return this.encapsulatedObject.GuardRail.InitialOffset;
            }

            set
            {
                this.encapsulatedObject.GuardRail.InitialOffset = value;
            }
        }

        /// <summary>
        /// Passes straight through to GuardRail.Interval, bounded to minus to plus 1,000,000.
        /// </summary>
        [DependencyInvokeBinding("GuardRailEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GuardRailIntervalDescription")]
        [LocalizedDisplayName("XGrid_GuardRailInterval")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482585)]
        public double GuardRailInterval
        {
            get
            {
                return this.encapsulatedObject.GuardRail.Interval;
            }

            set
            {
                this.encapsulatedObject.GuardRail.Interval = value;
            }
        }

        /// <summary>
        /// The start terminal sorts at 45, after the end terminal at 35.
        /// </summary>
        [DependencyInvokeBinding("GuardRailEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GuardRailStartTerminalDescription")]
        [LocalizedDisplayName("XGrid_GuardRailStartTerminal")]
        [SortOrder(45)]
        [Unit("m")]
        [HelpID(528482586)]
        public double GuardRailStartTerminal
        {
            get
            {
                return this.encapsulatedObject.GuardRail.StartTerminal;
            }

            set
            {
                this.encapsulatedObject.GuardRail.StartTerminal = value;
            }
        }

        /// <summary>
        /// The getter always returns true, and the setter ignores the assigned value, so any write,
        /// true or false, starts generation. Nothing happens while GuardRailEnabled is false. This
        /// button requests the FullWithoutPosts shape type and passes the whole section along.
        /// </summary>
        [DependencyInvokeBinding("GuardRailEnabled", true)]
        [ActionButton("Generate Continuous Shapes", default(ActionButtonType))]
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GenerateContinuousShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateContinuousShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(1)]
        [HelpID(528482792)]
        public bool GenerateContinuousGuardRailShapes
        {
            get
            {
                return true;
            }

            set
            {
                if (this.GuardRailEnabled)
                {
                    // The road field is passed by ref, so the generator can replace the reference
                    // this wrapper holds; with the one-argument constructor that reference is
                    // still null here.
                    this.encapsulatedObject.GuardRail.GenerateShape(ref road, this.encapsulatedObject, RailingShapeGeneratorTypes.FullWithoutPosts);
                }
            }
        }

        /// <summary>
        /// Follows the same write-to-trigger pattern as the continuous button but requests
        /// PostsOnly. It sorts first, at 0, ahead of the continuous button at 1. GenerateAllShapes
        /// does not run it, and it is one of the names FilterModify removes when shape conversion
        /// is off.
        /// </summary>
        [DependencyInvokeBinding("GuardRailEnabled", true)]
        [ActionButton("Generate Repeating Shapes", default(ActionButtonType))]
        [LocalizedCategory("XGrid_ScenerySectionGuardRailCategory", 22)]
        [LocalizedDescription("XGrid_GenerateRepeatingShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateRepeatingShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [HelpID(528482811)]
        public bool GenerateRepeatingGuardRailShapes
        {
            get
            {
                return true;
            }

            set
            {
                if (this.GuardRailEnabled)
                {
                    // Uses the same enabled check and by-ref road as the continuous button; only
                    // the shape type argument differs.
                    this.encapsulatedObject.GuardRail.GenerateShape(ref road, this.encapsulatedObject, RailingShapeGeneratorTypes.PostsOnly);
                }
            }
        }

        /// <summary>
        /// Reads and writes NoiseBarrier.DistanceToRoad. It sits in the noise barrier category
        /// (weight 25) and is bound to NoiseBarrierEnabled with the value true, as is every noise
        /// barrier property except the flag.
        /// </summary>
        [DependencyInvokeBinding("NoiseBarrierEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_NoiseBarrierDistanceToRoadDescription")]
        [LocalizedDisplayName("XGrid_NoiseBarrierDistanceToRoad")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482587)]
        public double NoiseBarrierDistanceToRoad
        {
            get
            {
                return this.encapsulatedObject.NoiseBarrier.DistanceToRoad;
            }

            set
            {
                this.encapsulatedObject.NoiseBarrier.DistanceToRoad = value;
            }
        }

        /// <summary>
        /// The flag that gates the noise barrier properties and the noise barrier generate button,
        /// and one of the three inputs of CanGenerateAnyShape.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_NoiseBarrierEnabledDescription")]
        [LocalizedDisplayName("XGrid_NoiseBarrierEnabled")]
        [SortOrder(100)]
        [HelpID(528482588)]
        public bool NoiseBarrierEnabled
        {
            get
            {
                return this.encapsulatedObject.NoiseBarrier.Enabled;
            }

            set
            {
                this.encapsulatedObject.NoiseBarrier.Enabled = value;
            }
        }

        /// <summary>
        /// Like the guard rail terminals, it has a unit but no range check or display format.
        /// </summary>
        [DependencyInvokeBinding("NoiseBarrierEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_NoiseBarrierEndTerminalDescription")]
        [LocalizedDisplayName("XGrid_NoiseBarrierEndTerminal")]
        [Unit("m")]
        [SortOrder(35)]
        [HelpID(528482589)]
        public double NoiseBarrierEndTerminal
        {
            get
            {
                return this.encapsulatedObject.NoiseBarrier.EndTerminal;
            }

            set
            {
                this.encapsulatedObject.NoiseBarrier.EndTerminal = value;
            }
        }

        /// <summary>
        /// Passes straight through to NoiseBarrier.Height, bounded and shown with up to two
        /// decimals.
        /// </summary>
        [DependencyInvokeBinding("NoiseBarrierEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_NoiseBarrierHeightDescription")]
        [LocalizedDisplayName("XGrid_NoiseBarrierHeight")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(55)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482592)]
        public double NoiseBarrierHeight
        {
            get
            {
                return this.encapsulatedObject.NoiseBarrier.Height;
            }

            set
            {
                this.encapsulatedObject.NoiseBarrier.Height = value;
            }
        }

        /// <summary>
        /// Passes straight through to NoiseBarrier.InitialOffset.
        /// </summary>
        [DependencyInvokeBinding("NoiseBarrierEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_NoiseBarrierInitialOffsetDescription")]
        [LocalizedDisplayName("XGrid_NoiseBarrierInitialOffset")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482593)]
        public double NoiseBarrierInitialOffset
        {
            get
            {
                return this.encapsulatedObject.NoiseBarrier.InitialOffset;
            }

            set
            {
                this.encapsulatedObject.NoiseBarrier.InitialOffset = value;
            }
        }

        /// <summary>
        /// Passes straight through to NoiseBarrier.Interval.
        /// </summary>
        [DependencyInvokeBinding("NoiseBarrierEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_NoiseBarrierIntervalDescription")]
        [LocalizedDisplayName("XGrid_NoiseBarrierInterval")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482594)]
        public double NoiseBarrierInterval
        {
            get
            {
                return this.encapsulatedObject.NoiseBarrier.Interval;
            }

            set
            {
                this.encapsulatedObject.NoiseBarrier.Interval = value;
            }
        }

        /// <summary>
        /// Any write starts generation if the noise barrier is enabled; unlike the guard rail, the
        /// call takes no shape type, only the road field by ref and the section.
        /// </summary>
        [DependencyInvokeBinding("NoiseBarrierEnabled", true)]
        [ActionButton("Generate Shapes", default(ActionButtonType))]
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_GenerateShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [HelpID(528482812)]
        public bool GenerateNoiseBarrierShapes
        {
            get
            {
                return true;
            }

            set
            {
                if (this.NoiseBarrierEnabled)
                {
                    this.encapsulatedObject.NoiseBarrier.GenerateShapes(ref road, this.encapsulatedObject);
                }
            }
        }

        /// <summary>
        /// Passes straight through to NoiseBarrier.StartTerminal; it sorts at 45, after the end
        /// terminal.
        /// </summary>
        [DependencyInvokeBinding("NoiseBarrierEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_NoiseBarrierStartTerminalDescription")]
        [LocalizedDisplayName("XGrid_NoiseBarrierStartTerminal")]
        [Unit("m")]
        [SortOrder(45)]
        [HelpID(528482595)]
        public double NoiseBarrierStartTerminal
        {
            get
            {
                return this.encapsulatedObject.NoiseBarrier.StartTerminal;
            }

            set
            {
                this.encapsulatedObject.NoiseBarrier.StartTerminal = value;
            }
        }

        /// <summary>
        /// The WallStyle value is passed through unchanged; it has no unit, range or format, and it
        /// sorts at 30, ahead of the numeric noise barrier values.
        /// </summary>
        [DependencyInvokeBinding("NoiseBarrierEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionNoiseBarrierCategory", 25)]
        [LocalizedDescription("XGrid_NoiseBarrierStyleDescription")]
        [LocalizedDisplayName("XGrid_NoiseBarrierStyle")]
        [SortOrder(30)]
        [HelpID(528482596)]
        public ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.WallStyle NoiseBarrierStyle
        {
            get
            {
                return this.encapsulatedObject.NoiseBarrier.Style;
            }

            set
            {
                this.encapsulatedObject.NoiseBarrier.Style = value;
            }
        }

        /// <summary>
        /// Reads and writes ReflectorPost.DistanceToRoad. It sits in the reflector post category
        /// (weight 30) and is bound to ReflectorPostEnabled with the value true.
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostDistanceToRoadDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostDistanceToRoad")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482597)]
        public double ReflectorPostDistanceToRoad
        {
            get
            {
                return this.encapsulatedObject.ReflectorPost.DistanceToRoad;
            }

            set
            {
                this.encapsulatedObject.ReflectorPost.DistanceToRoad = value;
            }
        }

        /// <summary>
        /// The flag that gates the reflector post properties and the reflector post generate
        /// button.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostEnabledDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostEnabled")]
        [SortOrder(100)]
        [HelpID(528482598)]
        public bool ReflectorPostEnabled
        {
            get
            {
                return this.encapsulatedObject.ReflectorPost.Enabled;
            }

            set
            {
                this.encapsulatedObject.ReflectorPost.Enabled = value;
            }
        }

        /// <summary>
        /// Here the initial offset sorts at 60 and the interval at 70.
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostInitialOffsetDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostInitialOffset")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482599)]
        public double ReflectorPostInitialOffset
        {
            get
            {
                return this.encapsulatedObject.ReflectorPost.InitialOffset;
            }

            set
            {
                this.encapsulatedObject.ReflectorPost.InitialOffset = value;
            }
        }

        /// <summary>
        /// Passes straight through to ReflectorPost.Interval, bounded and shown with up to two
        /// decimals.
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_ReflectorPostIntervalDescription")]
        [LocalizedDisplayName("XGrid_ReflectorPostInterval")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482600)]
        public double ReflectorPostInterval
        {
            get
            {
                return this.encapsulatedObject.ReflectorPost.Interval;
            }

            set
            {
                this.encapsulatedObject.ReflectorPost.Interval = value;
            }
        }

        /// <summary>
        /// Any write starts reflector post generation, provided ReflectorPostEnabled is true, with
        /// the road field passed by ref.
        /// </summary>
        [DependencyInvokeBinding("ReflectorPostEnabled", true)]
        [ActionButton("Generate Shapes", default(ActionButtonType))]
        [LocalizedCategory("XGrid_ScenerySectionReflectorPostCategory", 30)]
        [LocalizedDescription("XGrid_GenerateShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [HelpID(528482813)]
        public bool GenerateReflectorPostShapes
        {
            get
            {
                return true;
            }

            set
            {
                if (this.ReflectorPostEnabled)
                {
                    this.encapsulatedObject.ReflectorPost.GenerateShapes(ref road, this.encapsulatedObject);
                }
            }
        }

        /// <summary>
        /// Hidden from the grid by Browsable(false). The getter returns the stored field, not a
        /// value read from the Forest and Settlement flags, so it reflects the construction-time
        /// derivation or the last value set here.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionSceneryCategory", 20)]
        [LocalizedDescription("XGrid_SceneryTypeDescription")]
        [LocalizedDisplayName("XGrid_SceneryType")]
        [SortOrder(100)]
        [HelpID(528482601)]
        [Browsable(false)]
        public SceneryHighwayTypes SceneryType
        {
            get
            {
                return this.sceneryType;
            }

            set
            {
                // The field is set before the flags are written, so anything that reads
                // SceneryType while the flags below change already gets the new value.
                this.sceneryType = value;
                switch (value)
                {
                    // City turns Forest off and Settlement on with an urban area. The Forest case
                    // below leaves Settlement.AreaType as it was and only disables the settlement.
                    case SceneryHighwayTypes.City:
                        this.encapsulatedObject.Forest.Enabled = false;
                        this.encapsulatedObject.Settlement.Enabled = true;
                        this.encapsulatedObject.Settlement.AreaType = AreaType.Urban;
                        break;

                    case SceneryHighwayTypes.Forest:
                        this.encapsulatedObject.Forest.Enabled = true;
                        this.encapsulatedObject.Settlement.Enabled = false;
                        break;

                    // None and any value outside the named cases switch both Forest and Settlement
                    // off; such a value is still stored in sceneryType and returned by the getter.
                    case SceneryHighwayTypes.None:
                    default:
                        this.encapsulatedObject.Forest.Enabled = false;
                        this.encapsulatedObject.Settlement.Enabled = false;
                        break;

                    // Village writes AreaType.Rural, which the constructor reads back as Village,
                    // since any non-urban area maps there.
                    case SceneryHighwayTypes.Village:
                        this.encapsulatedObject.Forest.Enabled = false;
                        this.encapsulatedObject.Settlement.Enabled = true;
                        this.encapsulatedObject.Settlement.AreaType = AreaType.Rural;
                        break;
                }
            }
        }

        /// <summary>
        /// Writes ScenerySectionFloor.Width and is hidden from the grid. The floor's own change
        /// events are not among the four this class subscribes to.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionSceneryCategory", 20)]
        [LocalizedDescription("XGrid_SceneryWidthDescription")]
        [LocalizedDisplayName("XGrid_SceneryWidth")]
        [RangeCheck(-1000000, 1000000)]
        [SortOrder(90)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482602)]
        [Browsable(false)]
        public double SceneryWidth
        {
            get
            {
                return this.encapsulatedObject.ScenerySectionFloor.Width;
            }

            set
            {
                this.encapsulatedObject.ScenerySectionFloor.Width = value;
            }
        }


        /// <summary>
        /// Any write runs the continuous guard rail, reflector post and noise barrier generators in
        /// that order. Each checks its own enabled flag, so disabled parts are skipped. The
        /// repeating guard rail shapes are not part of this button. It is bound to
        /// CanGenerateAnyShape with the value true.
        /// </summary>
        [DependencyInvokeBinding("CanGenerateAnyShape", true)]
        [ActionButton("Generate All Shapes", default(ActionButtonType))]
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_GenerateAllShapesDescription")]
        [LocalizedDisplayName("XGrid_GenerateAllShapes")]
        [PropertyDisplayNameVisible(false)]
        [SortOrder(0)]
        [HelpID(528482814)]
        public bool GenerateAllShapes
        {
            get
            {
                return true;
            }

            set
            {
                // Assigning true only triggers the setter; the value itself is discarded by each
                // target property.
                this.GenerateContinuousGuardRailShapes = true;
                this.GenerateReflectorPostShapes = true;
                this.GenerateNoiseBarrierShapes = true;
            }
        }
        #endregion

        #region Non-browsable properties

        /// <summary>
        /// indicates whether guard rail, reflector post or noise barrier is enabled
        /// </summary>
        [Browsable(false)]
        public bool CanGenerateAnyShape
        {
            get
            {
                // True as soon as any of the three flags is set. For example, with only the noise
                // barrier enabled it returns true, and with all three off it returns false.
                return this.GuardRailEnabled || this.ReflectorPostEnabled || this.NoiseBarrierEnabled;
            }
        }

        /// <summary>
        /// a representation of information status
        /// </summary>
        public override VMInformationImage ShowInformation
        {
            get
            {
                // Returns the one static image shared by every instance.
                return VMESHighway.infoImage;
            }
        }

        /// <summary>
        /// overrides baseclasses Type property and always returns <see cref="SceneryTypes.Highway"/>
        /// (should not be changed anymore in baseclass)
        /// </summary>
        public override SceneryTypes Type
        {
            get
            {
                return SceneryTypes.Highway;
            }
            // Assignments are discarded, so the getter's Highway can never be changed through this
            // wrapper.
            set
            {

            }
        }

        /// <summary>
        /// returns the scenery section type (<see cref="SceneryTypes.Highway"/>), used by xgrid
        /// </summary>
        public override SceneryTypes TypeForXGrid
        {
            get
            {
                // A fixed value like Type, with no setter at all.
                return SceneryTypes.Highway;
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// creates an instance of <see cref="VMESHighway"/> that encapsulates a new highway section
        /// </summary>
        /// <returns>the new <see cref="VMESHighway"/></returns>
        public static VMESHighway Create()
        {
            // Uses the one-argument constructor, so the returned wrapper's road field is null; the
            // two-argument constructor is the only way to set it.
            return new VMESHighway(new ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedHighway());
        }

        /// <summary>
        /// disposes this object and detaches the change handlers from the encapsulated object
        /// </summary>
        public override void Dispose()
        {
            // The null check covers only the detaching step; base.Dispose below runs in either
            // case.
            if (this.encapsulatedObject != null)
            {
                // These removals mirror the four subscriptions in the constructor and must target
                // the same section and child objects.
                this.encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
                this.encapsulatedObject.ReflectorPost.PropertyChanged -= this.ReflectorPostOnPropertyChanged;
                this.encapsulatedObject.NoiseBarrier.PropertyChanged -= this.NoiseBarrierOnPropertyChanged;
                this.encapsulatedObject.GuardRail.PropertyChanged -= this.GuardRailOnPropertyChanged;
            }
            // The base clean-up runs after this class has detached its own handlers.
            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The section's own changes are raised again under the same name, with no prefix.
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        private void ReflectorPostOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the reflector post's "DistanceToRoad" is raised as
            // "ReflectorPostDistanceToRoad", matching the flat property of that name.
            this.FirePropertyChangedEvent("ReflectorPost" + e.PropertyName);
        }

        private void GuardRailOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the guard rail's "Height" becomes "GuardRailHeight".
            this.FirePropertyChangedEvent("GuardRail" + e.PropertyName);
        }

        private void NoiseBarrierOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change of the noise barrier's "Style" becomes "NoiseBarrierStyle".
            this.FirePropertyChangedEvent("NoiseBarrier" + e.PropertyName);
        }


        /// <summary>
        /// When EnableShapeConversion is false, returns null instead of a descriptor for four of
        /// the action buttons. GenerateContinuousGuardRailShapes is not among them, so like every
        /// other property it goes to the base filter.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // Filter the windows of shape generation. 
            if (!this.EnableShapeConversion)
            {
                // The array is built again on each call. Contains uses the default string
                // comparison, which is ordinal and case-sensitive, so names must match exactly.
                string[] f = { "GenerateAllShapes", "GenerateRepeatingGuardRailShapes", "GenerateNoiseBarrierShapes", "GenerateReflectorPostShapes" };
                if (f.Contains(originalPropertydescriptor.Name))
                {
                    return null;
                }
            }

            return base.FilterModify(originalPropertydescriptor);
        }

        #endregion

        #region Members

        /// <summary>
        /// Built once from the IMG_Scenery_City resource when the type is first used, and shared by
        /// all instances through ShowInformation.
        /// </summary>
        private static VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Scenery_City);

        /// <summary>
        /// The wrapped section. It is set only in the constructor and used by every property, by
        /// the generate buttons and by Dispose.
        /// </summary>
        private ESPredefined encapsulatedObject;
        /// <summary>
        /// The scenery kind, derived in the constructor and replaced only by the SceneryType
        /// setter.
        /// </summary>
        private SceneryHighwayTypes sceneryType;

        /// <summary>
        /// Held as IRoad and passed by ref to each generate call; it stays null unless the
        /// two-argument constructor was used.
        /// </summary>
        private ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IRoad road;

        #endregion
    }
}

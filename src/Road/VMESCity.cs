/*
 * A property-grid view model for a city scenery section. It wraps a predefined environment section
 * and reads and writes its building line, street lamps, curbstone, sidewalk, forest and bridge
 * sub-objects directly, with no copy of its own. The constructor subscribes to change events on
 * the section, its building line and its street lamp, and re-raises them under the view model's
 * own property names so the grid refreshes the right rows. FilterModify hides rows depending on
 * the settlement type and on EnableShapeConversion. Action-button properties run shape generation
 * against the road reference given to the second constructor, and Dispose removes the three event
 * subscriptions.
 */
using System;
using System.Linq;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Type for the city scenery element.
    /// </summary>
    [Serializable]
    public class VMESCity : VMESPredefined
    {
        /// <summary>
        /// Holds the encapsulated object
        /// </summary>
        private ScenarioManagement.ScenarioAccess.Data.Road.ESPredefined encapsulatedObject;

        /// <summary>
        /// Holds the reference to the road
        /// </summary>
        ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IRoad road;
        
        /// <summary>
        /// One selector instance serves as the value of SidewalkTexture for the life of the view
        /// model. The getter resyncs its SelectedItem on every read, and Dispose disposes it.
        /// </summary>
        private VMImageSelector textureSelector = new VMImageSelector();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="environmentSection"></param>
        public VMESCity(ScenarioManagement.ScenarioAccess.Data.Road.ESPredefined environmentSection) :
            base(environmentSection)
        {
            // Must be assigned before the subscriptions and InitializeTextureSelector, because
            // both read sub-objects through this field. A null section makes the next line throw.
            encapsulatedObject = environmentSection;
            // Changes on the section itself are forwarded under the same name. Changes on
            // StreetLamp and BuildingLine get a name prefix in their handlers, because their model
            // names (Enabled, Interval, ...) collide with each other.
            encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
            encapsulatedObject.StreetLamp.PropertyChanged += new PropertyChangedEventHandler(StreetLampOnPropertyChanged);
            encapsulatedObject.BuildingLine.PropertyChanged += new PropertyChangedEventHandler(BuildingLineOnPropertyChanged);
            // Reads SideWalk.SidewalkTexture, so it needs the sidewalk sub-object to exist at
            // construction time.
            InitializeTextureSelector();
            // Each call pairs a view-model property name with the model property name on the
            // object that owns it. For example, BuildingsDistanceToRoad pairs with DistanceToRoad
            // on BuildingLine. These pairs match the prefixes the change handlers add.
            ExtendMapping("BuildingsDistanceToRoad", "DistanceToRoad", encapsulatedObject?.BuildingLine);
            ExtendMapping("BuildingsInitialOffset", "InitialOffset", encapsulatedObject?.BuildingLine);
            ExtendMapping("BuildingsInterval", "Interval", encapsulatedObject?.BuildingLine);
            ExtendMapping("BuildingsEnabled", "Enabled", encapsulatedObject?.BuildingLine);

            // Is null when the section is a different ESPredefined subtype, and is passed to
            // ExtendMapping as is. BuildingsType itself casts again on each access.
            ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedSettlement settlement = encapsulatedObject as ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedSettlement;
            ExtendMapping("BuildingsType", "SettlementType", settlement);
            ExtendMapping("CurbstoneHeight", "Height", encapsulatedObject?.Curbstone);
            ExtendMapping("CurbstoneWidth", "Width", encapsulatedObject?.Curbstone);
            ExtendMapping("SidewalkGapWidth", "GapWidth", encapsulatedObject?.SideWalk);
            ExtendMapping("SidewalkWidth", "Width", encapsulatedObject?.SideWalk);
            ExtendMapping("SidewalkTexture", "SidewalkTexture", encapsulatedObject?.SideWalk);
            ExtendMapping("StreetLightsDistanceToRoad", "DistanceToRoad", encapsulatedObject?.StreetLamp);
            ExtendMapping("StreetLightsInitialOffset", "InitialOffset", encapsulatedObject?.StreetLamp);
            ExtendMapping("StreetLightsInterval", "Interval", encapsulatedObject?.StreetLamp);
            ExtendMapping("StreetLightsEnabled", "Enabled", encapsulatedObject?.StreetLamp);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="environmentSection"></param>
        /// <param name="road"></param>
        public VMESCity( ScenarioManagement.ScenarioAccess.Data.Road.ESPredefined environmentSection, ref ScenarioManagement.ScenarioAccess.Data.Road.Road road)
            : this(environmentSection)
        {
            // The ref parameter is copied into the field here. Later reassignments of the caller's
            // variable are not seen, but GenerateShapes receives this field by ref and can replace
            // it. When only the first constructor runs (as in Create), road stays null.
            this.road = road;
        }

        #region IVMEnvironmentSection Member
        #region Buildings

        /// <summary>
        /// get/set the line settings
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("IsBuildingsLineEditEnabled", true)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionBuildingsCategory", 20)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_BuildingsEnabledDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_BuildingsEnabled")]
        [torneTec.Visualization.PropertyGrid.SortOrder(100)]
        [torneTec.Visualization.HelpID(528482801)]
        public bool BuildingsEnabled
        {
            get
            {
                return encapsulatedObject.BuildingLine.Enabled;
            }
            set
            {
                encapsulatedObject.BuildingLine.Enabled = value;
            }
        }

        /// <summary>
        /// get/set the DistanceToRoad from the line settings
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("BuildingsEnabled", true)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionBuildingsCategory", 20)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_BuildingsDistanceToRoadDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_BuildingsDistanceToRoad")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(90)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482488)]
        public double BuildingsDistanceToRoad
        {
            get
            {
                return encapsulatedObject.BuildingLine.DistanceToRoad;
            }
            set
            {
                encapsulatedObject.BuildingLine.DistanceToRoad = value;
            }
        }

        /// <summary>
        /// get/set the InitialOffset from the line settings
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("BuildingsEnabled", true)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionBuildingsCategory", 20)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_BuildingsInitialOffsetDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_BuildingsInitialOffset")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(70)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482489)]
        public double BuildingsInitialOffset
        {
            get
            {
                return encapsulatedObject.BuildingLine.InitialOffset;
            }
            set
            {
                encapsulatedObject.BuildingLine.InitialOffset = value;
            }
        }

        /// <summary>
        /// get/set the Interval from the line settings
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("BuildingsEnabled", true)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionBuildingsCategory", 20)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_BuildingsIntervalDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_BuildingsInterval")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(80)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482490)]
        public double BuildingsInterval
        {
            get
            {
                return encapsulatedObject.BuildingLine.Interval;
            }
            set
            {
                encapsulatedObject.BuildingLine.Interval = value;
            }
        }

        /// <summary>
        /// BuildingsType requires the wrapped section to be an ESPredefinedSettlement. The as-cast
        /// otherwise yields null, and both accessors throw a NullReferenceException.
        /// IsBuildingsLineEditEnabled, CanGenerateAnyShape and FilterModify all read this property,
        /// so they share that precondition.
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionBuildingsCategory", 20)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_BuildingsBuildingsTypeDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_BuildingsBuildingsType")]
        [torneTec.Visualization.PropertyGrid.SortOrder(110)]
        [torneTec.Visualization.HelpID(528482491)]
        /// <summary>
        /// get/set the type of the Building
        /// </summary>
        public ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ESSettlementTypes BuildingsType
        {
            get
            {
                return (encapsulatedObject as ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedSettlement).SettlementType;
            }
            set
            {
                (encapsulatedObject as ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedSettlement).SettlementType = value;
            }
        }

        /// <summary>
        /// generate shape
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("BuildingsEnabled", true)]
        [torneTec.Visualization.PropertyGrid.ActionButton("Generate Shapes")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionBuildingsCategory", 20)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_GenerateShapesDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_GenerateShapes")]
        [torneTec.Visualization.PropertyGrid.PropertyDisplayNameVisible(false)]
        [torneTec.Visualization.PropertyGrid.SortOrder(0)]
        [torneTec.Visualization.HelpID(528482802)]
        public bool GenerateBuildingShapes
        {
            // The getter always returns true and the value is never stored. The setter works as a
            // command: any assignment, true or false, attempts generation.
            get
            {
                return true;
            }
            set
            {
                // Checks only BuildingsEnabled, not IsBuildingsLineEditEnabled. If buildings are
                // disabled, the assignment is silently ignored.
                if (this.BuildingsEnabled)
                {
                    // Passes the road by reference together with the section itself, so the
                    // building line can use both the road geometry and its owning section's
                    // settings.
                    this.encapsulatedObject.BuildingLine.GenerateShapes(ref road, encapsulatedObject);
                }
            }
        }
        #endregion Buildings

        #region Curbstone

        /// <summary>
        /// get/set the Height of the Curbstone
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionCurbstoneCategory", 40)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_CurbstoneHeightDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_CurbstoneHeight")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(90)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482627)]
        public double CurbstoneHeight
        {
            get
            {
                return encapsulatedObject.Curbstone.Height;
            }
            set
            {
                encapsulatedObject.Curbstone.Height = value;
            }
        }

        /// <summary>
        /// get/set the type of the Curbstone texturetype
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionCurbstoneCategory", 40)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_CurbstoneTextureDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_CurbstoneTexture")]
        [torneTec.Visualization.PropertyGrid.SortOrder(70)]
        [torneTec.Visualization.HelpID(528482628)]
        [Browsable(false)]
        public ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ESTextureTypes CurbstoneTexture
        {
            // Hidden from the grid by Browsable(false), yet FilterModify still lists it for the
            // Village case.
            get
            {
                return encapsulatedObject.Curbstone.Texture;
            }
            set
            {
                encapsulatedObject.Curbstone.Texture = value;
            }
        }

        /// <summary>
        /// get/set the Width of the Curbstone
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionCurbstoneCategory", 40)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_CurbstoneWidthDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_CurbstoneWidth")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(80)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482629)]
        public double CurbstoneWidth
        {
            get
            {
                return encapsulatedObject.Curbstone.Width;
            }
            set
            {
                encapsulatedObject.Curbstone.Width = value;
            }
        }

        #endregion Curbstone

        #region Forest

        /// <summary>
        /// get/set the line settings
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionForestCategory", 15)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_ForestEnabledDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_ForestEnabled")]
        [torneTec.Visualization.PropertyGrid.SortOrder(100)]
        [torneTec.Visualization.HelpID(528482492)]
        public bool ForestEnabled
        {
            // Shown in the grid only for the Village settlement type, as FilterModify removes it
            // for every other type.
            get
            {
                return encapsulatedObject.Forest.Enabled;
            }
            set
            {
                encapsulatedObject.Forest.Enabled = value;
            }
        }

        #endregion Forest

        /// <summary>
        /// Maps to the bridge sub-object's height and is kept out of the grid. A city section
        /// reuses the base bridge settings.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override double Height
        {
            get
            {
                return encapsulatedObject.Bridge.Height;
            }
            set
            {
                encapsulatedObject.Bridge.Height = value;
            }
        }

        /// <summary>
        /// True for every settlement type except Village. The BuildingsEnabled row binds to it, and
        /// CanGenerateAnyShape uses it to keep the Generate All button off for villages that have
        /// only buildings.
        /// </summary>
        [Browsable(false)]
        public bool IsBuildingsLineEditEnabled
        {
            get
            {
                return BuildingsType != ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ESSettlementTypes.Village;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public override double Margin
        {
            get
            {
                return encapsulatedObject.Bridge.Margin;
            }
            set
            {
                encapsulatedObject.Bridge.Margin = value;
            }
        }

        /// <summary>
        /// Returns the one static image shared by all city view models.
        /// </summary>
        public override VMInformationImage ShowInformation { get { return infoImage; } }

        #region SideWalk

        /// <summary>
        /// get/set the Gap width of the SideWalk in meter
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionSidewalkCategory", 35)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_SidewalkGapWidthDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_SidewalkGapWidth")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(80)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482630)]
        public double SidewalkGapWidth
        {
            get
            {
                return encapsulatedObject.SideWalk.GapWidth;
            }
            set
            {
                encapsulatedObject.SideWalk.GapWidth = value;
            }
        }

        /// <summary>
        /// get/set the Texture of the SideWalk
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionSidewalkCategory", 35)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_SidewalkTextureDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_SidewalkTexture")]
        [AllowAliasSupport(true)]
        [torneTec.Visualization.PropertyGrid.SortOrder(70)]
        [torneTec.Visualization.HelpID(528482631)]
        public VMImageSelector SidewalkTexture
        {
            // Copies the model's enum into the shared selector before returning it, so the grid
            // shows the current model value even if the model was changed elsewhere. Every read
            // returns the same selector instance.
            get
            {
                textureSelector.SelectedItem = (int)encapsulatedObject.SideWalk.SidewalkTexture;
                return textureSelector;
            }
            set
            {
                // Round-trips through int: the model enum becomes SelectedItem on read, and
                // SelectedItem is cast back to ESSideWalkTextureTypes on write. A null value
                // throws here.
                encapsulatedObject.SideWalk.SidewalkTexture = (ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ESSideWalkTextureTypes)value.SelectedItem;
            }
        }
        
        /// <summary>
        /// get/set the Width of the SideWalk
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionSidewalkCategory", 35)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_SidewalkWidthDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_SidewalkWidth")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(90)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482632)]
        public double SidewalkWidth
        {
            get
            {
                return encapsulatedObject.SideWalk.Width;
            }
            set
            {
                encapsulatedObject.SideWalk.Width = value;
            }
        }

        #endregion SideWalk
        #region StreetLights

        /// <summary>
        /// get/set the DistanceToRoad from the line settings
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("StreetLightsEnabled", true)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionStreetLightsCategory", 30)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_StreetLightsDistanceToRoadDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_StreetLightsDistanceToRoad")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(90)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482493)]
        public double StreetLightsDistanceToRoad
        {
            get
            {
                return encapsulatedObject.StreetLamp.DistanceToRoad;
            }
            set
            {
                encapsulatedObject.StreetLamp.DistanceToRoad = value;
            }
        }

        /// <summary>
        /// get/set the line settings
        /// </summary>
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionStreetLightsCategory", 30)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_StreetLightsEnabledDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_StreetLightsEnabled")]
        [torneTec.Visualization.PropertyGrid.SortOrder(100)]
        [torneTec.Visualization.HelpID(528482494)]
        public bool StreetLightsEnabled
        {
            // Controls whether the three street-light rows and the street-light generate button
            // are enabled. It is also one of the two inputs of CanGenerateAnyShape.
            get
            {
                return encapsulatedObject.StreetLamp.Enabled;
            }
            set
            {
                encapsulatedObject.StreetLamp.Enabled = value;
            }
        }

        /// <summary>
        /// get/set the InitialOffset from the line settings
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("StreetLightsEnabled", true)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionStreetLightsCategory", 30)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_StreetLightsInitialOffsetDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_StreetLightsInitialOffset")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(70)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482495)]
        public double StreetLightsInitialOffset
        {
            get
            {
                return encapsulatedObject.StreetLamp.InitialOffset;
            }
            set
            {
                encapsulatedObject.StreetLamp.InitialOffset = value;
            }
        }

        /// <summary>
        /// get/set the Interval from the line settings
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("StreetLightsEnabled", true)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionStreetLightsCategory", 30)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_StreetLightsIntervalDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_StreetLightsInterval")]
        [torneTec.Visualization.PropertyGrid.RangeCheck(-1.0E6, 1.0E6)]
        [torneTec.Visualization.PropertyGrid.SortOrder(80)]
        [torneTec.Visualization.PropertyGrid.StringFormat("{0:0.##}")]
        [torneTec.Visualization.PropertyGrid.Unit("m")]
        [torneTec.Visualization.HelpID(528482496)]
        public double StreetLightsInterval
        {
            get
            {
                return encapsulatedObject.StreetLamp.Interval;
            }
            set
            {
                encapsulatedObject.StreetLamp.Interval = value;
            }
        }
        /// <summary>
        /// generate shape
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("StreetLightsEnabled", true)]
        [torneTec.Visualization.PropertyGrid.ActionButton("Generate Shapes")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionStreetLightsCategory", 30)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_GenerateShapesDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_GenerateShapes")]
        [torneTec.Visualization.PropertyGrid.PropertyDisplayNameVisible(false)]
        [torneTec.Visualization.PropertyGrid.SortOrder(0)]
        [torneTec.Visualization.HelpID(528482803)]
        public bool GenerateStreetLightShapes
        {
            // Like GenerateBuildingShapes, the value is a constant true and assigning to the
            // setter is the command.
            get
            {
                return true;
            }
            set
            {
                // If street lights are disabled, the assignment does nothing.
                if (this.StreetLightsEnabled)
                {
                    this.encapsulatedObject.StreetLamp.GenerateShapes(ref road, encapsulatedObject);
                }
            }
        }
        #endregion StreetLights

        #region Generate all Shapes
        /// <summary>
        /// generate shapes
        /// </summary>
        [Visualization.PropertyGrid.DependencyInvokeBinding("CanGenerateAnyShape", true)]
        [torneTec.Visualization.PropertyGrid.ActionButton("Generate All Shapes")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_GenerateAllShapesDescription")]
        [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_GenerateAllShapes")]
        [torneTec.Visualization.PropertyGrid.PropertyDisplayNameVisible(false)]
        [torneTec.Visualization.PropertyGrid.SortOrder(0)]
        [torneTec.Visualization.HelpID(528482804)]
        public bool GenerateAllShapes
        {
            // A constant true for the action button. Only the setter does work.
            get
            {
                return true;
            }
            set
            {
                // Runs street lights first, then buildings, by assigning to the two command
                // properties. Each checks only its own Enabled flag, so a disabled part is skipped
                // without affecting the other.
                GenerateStreetLightShapes = true;
                GenerateBuildingShapes = true;
            }
        }
        #endregion Generate all Shapes
        #endregion IVMEnvironmentSection Member

        #region IVMEnvironmentSection Member

        /// <summary>
        /// Drives whether the Generate All button is enabled. For example, a Village with buildings
        /// enabled and street lights disabled gives false || (true &amp;&amp; false) = false. A
        /// city type with buildings enabled gives true.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public bool CanGenerateAnyShape
        {
            get
            {
                return StreetLightsEnabled || (BuildingsEnabled && IsBuildingsLineEditEnabled);
            }
        }

        /// <summary>
        /// Type of the EnvironmentSectionViewModel
        /// </summary>
        public override SceneryTypes Type 
        {
            // Always reports City.
            get
            { 
                return SceneryTypes.City;
            }
            // The setter is empty, so assignments are ignored and Type stays City.
            set 
            {
            }
        }

        /// <summary>
        /// Fixed to City, like Type, and has no setter.
        /// </summary>
        public override SceneryTypes TypeForXGrid
        {
            get
            {
                return SceneryTypes.City;
            }
        }

        #endregion

        #region Create Baukasten

        /// <summary>
        /// Creates a new city scenery element.
        /// </summary>
        /// <returns></returns>
        public static VMESCity Create()
        {
            // Builds a fresh settlement model, so the BuildingsType cast succeeds. No road is
            // supplied, so road stays null until another constructor path sets it.
            var city = new ScenarioManagement.ScenarioAccess.Data.Road.ESPredefinedSettlement();
            var esc = new VMESCity(city);
            return esc;

        }

        #endregion

        #region IDispose Member

        /// <summary>
        /// Disposer
        /// <seealso cref="IDispose"/>
        /// </summary>
        public override void Dispose()
        {
            // Disposes the selector, then detaches the handlers, then lets the base class release
            // its own resources last.
            if (textureSelector != null)
            {
                textureSelector.Dispose();
            }
            if (encapsulatedObject != null)
            {
                // Removing with a new delegate instance works because delegate equality compares
                // target and method. These three lines must mirror the three subscriptions in the
                // constructor, or the model keeps this view model alive through the handlers.
                encapsulatedObject.PropertyChanged -= new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
                encapsulatedObject.StreetLamp.PropertyChanged -= new PropertyChangedEventHandler(StreetLampOnPropertyChanged);
                encapsulatedObject.BuildingLine.PropertyChanged -= new PropertyChangedEventHandler(BuildingLineOnPropertyChanged);
            }
            base.Dispose();
        }
        #endregion IDispose Member

        #region Event Handling
        /// <summary>
        /// Forwards every section change unchanged. A SettlementType change also raises the
        /// object-changed event, because that value is what FilterModify,
        /// IsBuildingsLineEditEnabled and CanGenerateAnyShape depend on.
        /// </summary>
        void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            if (e.PropertyName.Equals("SettlementType"))
            {
                FireObjectChangedEvent();
            }
        }

        /// <summary>
        /// StreetLights got changed
        /// </summary>		
        void StreetLampOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Prefixes the model name so it matches the view-model row. For example, "Interval" on
            // the lamp becomes "StreetLightsInterval".
            FirePropertyChangedEvent("StreetLights" + e.PropertyName);
        }

        /// <summary>
        /// Buildingline got changed
        /// </summary>		
        void BuildingLineOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Prefixes the model name. For example, "Enabled" on the building line becomes
            // "BuildingsEnabled", the grid row that the other building rows bind to.
            FirePropertyChangedEvent("Buildings" + e.PropertyName);
        }
        #endregion Event Handling

        /// <summary>
        /// Returns null for descriptors that should not appear, instead of passing them to the base
        /// filter. The checks run in order, and the first match wins.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            // For a Village, building geometry, the building generate button, and all curbstone
            // and sidewalk rows are dropped. BuildingsEnabled and BuildingsType remain.
            if ((originalPropertydescriptor.Name.Equals("BuildingsDistanceToRoad")
                || originalPropertydescriptor.Name.Equals("BuildingsInitialOffset")
                || originalPropertydescriptor.Name.Equals("BuildingsInterval")
                || originalPropertydescriptor.Name.Equals("GenerateBuildingShapes")
                || originalPropertydescriptor.Name.Equals("CurbstoneHeight")
                || originalPropertydescriptor.Name.Equals("CurbstoneTexture")
                || originalPropertydescriptor.Name.Equals("CurbstoneWidth")
                || originalPropertydescriptor.Name.Equals("SidewalkTexture")
                || originalPropertydescriptor.Name.Equals("SidewalkGapWidth")
                || originalPropertydescriptor.Name.Equals("SidewalkWidth"))
                && BuildingsType == ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ESSettlementTypes.Village)
            {
                return null;
            }
            // The inverse rule: the forest toggle appears only for Village. For example, a
            // non-Village type removes ForestEnabled but keeps the curbstone rows.
            if (originalPropertydescriptor.Name.Equals("ForestEnabled")
                && BuildingsType != ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ESSettlementTypes.Village)
            {
                return null;
            }                

            // EnableShapeConversion comes from the base class. When it is false, all three
            // generate buttons are removed regardless of settlement type.
            if (!EnableShapeConversion)
            {
                string[] names = [ "GenerateAllShapes", "GenerateBuildingShapes", "GenerateStreetLightShapes" ];
                if (names.Contains(originalPropertydescriptor.Name))
                {
                    return null;
                }
            }
            // Any descriptor not removed above goes through the base class's filtering.
            return base.FilterModify(originalPropertydescriptor);
        }
        #region Helper
        /// <summary>
        /// Called only from the constructor, so the sidewalk image group is added once per
        /// instance. A second call would add it again.
        /// </summary>
        private void InitializeTextureSelector()
        {
            // Seeds the selection from the model so the first grid read starts consistent, even
            // though the SidewalkTexture getter resyncs anyway.
            textureSelector.SelectedItem = (int)encapsulatedObject.SideWalk.SidewalkTexture;
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Sidewalk));
        }

        /// <summary>
        /// Static and readonly, so the image resource is loaded once per type and shared by every
        /// instance through ShowInformation.
        /// </summary>
        private static readonly VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Scenery_City);
        #endregion
    }
}

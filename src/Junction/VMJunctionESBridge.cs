using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    /// <summary>
    /// The view model for encapsulating the <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESBridge"/> object. The view model correspond to the property grid and contains all the properties
    /// related to junction Bridge scenery.
    /// </summary>
    [Serializable]
    public class VMJunctionESBridge : VMJunctionScenery
    {
        /// <summary>
        /// Static, so every bridge view model shares one image instance, and ShowInformation
        /// returns that same instance each time.
        /// </summary>
        private static VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Scenery_Bridge);
        private ESBridge encapsulatedObject;

        /// <summary>
        /// Gets the object on which the property grid is based.
        /// </summary>
        internal override EnvironmentSection EncapsulatedObject
        {
            // The typed bridge object is exposed through the base type, so code that only knows
            // VMJunctionScenery can still reach the model.
            get { return encapsulatedObject; }
        }

        /// <summary>
        /// Gets or sets the height of the scenery bridge.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionCategory")]
        [LocalizedDescription("XGrid_ScenerySectionHeightDescription")]
        [LocalizedDisplayName("XGrid_ScenerySectionHeight")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482511)]
        public double Height
        {
            get
            {
                // Pass-through with no range check. Zero or negative heights reach the model
                // unchanged.
                return encapsulatedObject.Height;
            }
            set
            {
                encapsulatedObject.Height = value;
            }
        }

        /// <summary>
        /// Gets or sets the margin value of the section.
        /// </summary>
        public override double Margin
        {
            get
            {
                // Margin is written straight to the model, with no validation in this class.
                return encapsulatedObject.Margin;
            }
            set
            {
                encapsulatedObject.Margin = value;
            }
        }

        /// <summary>
        /// Gets the attribute representing the information icon of the scenery.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionCategory")]
        [LocalizedDescription("XGrid_ScenerySectionShowInformationDescription")]
        [LocalizedDisplayName("XGrid_ScenerySectionShowInformation")]
        [HelpID(528482512)]
        public VMInformationImage ShowInformation
        {
            get
            {
                return infoImage;
            }
        }

        /// <summary>
        /// Gets or sets the SceneryTypes as enum of the current Bridge.
        /// </summary>
        public override SceneryTypes Type
        {
            get
            {
                // The type is fixed by the class. The getter always returns Bridge, and the setter
                // discards any value, so assigning Type has no effect.
                return SceneryTypes.Bridge;
            }

            set
            {

            }
        }

        /// <summary>
        /// Gets the scenery type of the model from <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.XGrid.SceneryTypes" />.
        /// </summary>
        public override SceneryTypes TypeForXGrid
        {
            get
            {
                // This must stay equal to Type, because both report the same fixed scenery type
                // for this class.
                return SceneryTypes.Bridge;
            }
        }

        /// <summary>
        /// Initializes a new instance of the class <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionESBridge" />.
        /// </summary>
        /// <param name="environmentSection"> The <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESBridge" /> representing the bridge in the scenery.</param>
        public VMJunctionESBridge(ESBridge environmentSection) : base(environmentSection)
        {
            encapsulatedObject = environmentSection;
            // Unlike the empty section view model, this constructor leaves IsAliasSupported as the
            // base class sets it.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        /// <summary>
        /// Create a VMJunctionESBridge. 
        /// </summary>
        /// <returns> The created <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionESBridge" /> object.</returns>
        public static VMJunctionESBridge Create()
        {
            // The new ESBridge starts with its own default values and has no link to existing
            // scenario data.
            ESBridge environmentSection = new ESBridge();
            return new VMJunctionESBridge(environmentSection);
        }

        /// <summary>
        /// Do task associated with a disposed junction bridge scenery.
        /// </summary>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                // Detaching keeps the model from calling this view model after disposal.
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every name the model reports is forwarded unchanged to the grid.
            FirePropertyChangedEvent(e.PropertyName);
        }
    }
}

/*
 * Wraps a batter scenery section for the property grid, passing Margin straight through to the
 * model and fixing the scenery type to Batter. The constructor subscribes to the section's change
 * events and re-raises each under the same property name, since this class adds no prefixed
 * sub-object properties. Dispose removes that handler before the base cleanup.
 */
using System;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// View Model for an Batter EnvironmentSection.
    /// </summary>
    [Serializable]
    public class VMESBatter : VMScenery
    {
        #region Private Fields

        private ESBatter encapsulatedObject;
        /// <summary>
        /// Static, so every batter view model returns the same information image instance.
        /// </summary>
        private static VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Scenery_Batter);

        #endregion

        #region Public Properties

        /// <inheritdoc/>
        public override double Margin
        {
            get { return encapsulatedObject.Margin; }
            set { encapsulatedObject.Margin = value; }
        }

        /// <inheritdoc/>
        public override VMInformationImage ShowInformation
        {
            get { return infoImage; }
        }

        /// <summary>
        /// <para>de: Szeneriearten</para>
        /// <para>en: Type of scenery.</para>
        /// </summary>
        public override SceneryTypes Type
        {
            get
            {
                return SceneryTypes.Batter;
            }
            // Assignments are ignored; Type always reports Batter.
            set
            {
            }
        }

        /// <inheritdoc/>
        public override SceneryTypes TypeForXGrid
        {
            get
            {
                return SceneryTypes.Batter;
            }
        }
        #endregion

        #region Constructors and Destructors

        /// <inheritdoc/>
        public VMESBatter(ESBatter environmentSection) : base(environmentSection)
        {
            encapsulatedObject = environmentSection;
            // The section is dereferenced here, so it must not be null; Create supplies a new one.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Creates a new view model that encapsulates a newly instantiated environment section.
        /// </summary>
        public static VMESBatter Create()
        {
            var encapsulatedObject = new ESBatter();
            return new VMESBatter(encapsulatedObject);
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                // Detaches the handler added in the constructor, so the section no longer
                // references this view model through its change event.
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion
    }
}

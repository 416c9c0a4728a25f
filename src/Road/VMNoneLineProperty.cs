using System;
using torneTec.QuaraRia.RoadGenerator.Data;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.Visualization.PropertyGrid;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// This class or rather the instance of this class is used when no line property is set.
    /// </summary>
    [Serializable]
    public class VMNoneLineProperty : VMLineProperty
    {
        #region Fields

        /// <summary>
        /// The constructor dereferences this object to subscribe, so it is never null after
        /// construction.
        /// </summary>
        private NoneLineProperty m_encapsulatedObject = null;

        #endregion
        #region Constructor and Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="VMNoneLineProperty"/> class.
        /// </summary>
        /// <param name="noneLineProperty">VMNoneLineProperty that this class encapsulates.</param>
        public VMNoneLineProperty(NoneLineProperty noneLineProperty)
        {
            // member data
            m_encapsulatedObject = noneLineProperty;
            
            // event handling
            m_encapsulatedObject.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the line color.
        /// (Read only)
        /// </summary>
        /// <value>The line color.</value>
        [Browsable(false)]
        public override LineColors LineColor
        {
            // The color is fixed at green, and the property is hidden from the grid.
            get { return (LineColors.Green); }
            // Assignments are ignored, so LineColor never changes.
            set { }
        }

        /// <summary>
        /// Gets the value from the encapsulated object.
        /// </summary>
        /// <value>The value from the encapsulated object.</value>
        public override LineTypes Type
        {
            get { return (m_encapsulatedObject.Type); }
        }

        /// <summary>
        /// Gets the value from the encapsulated object.
        /// </summary>
        /// <value>The value from the encapsulated object.</value>
        public override double WidthOfLine
        {
            get { return (m_encapsulatedObject.WidthOfLine); }
        }

        #endregion
        #region EventHandler

        /// <summary>
        /// Eventhandling if a value of the encapsulated object changed
        /// </summary>
        /// <param name="sender">The sender object of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void EncapsulatedObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Every change of the encapsulated object raises both the property event and the
            // object event.
            FirePropertyChangedEvent(e.PropertyName);
            FireObjectChangedEvent();
        }

        #endregion
    }
}

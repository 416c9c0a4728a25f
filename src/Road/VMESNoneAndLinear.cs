/*
 * Wraps the scenery data objects ESNone and ESLinear in VMScenery view models whose attributed
 * properties the XGrid property grid shows and edits. Each constructor stores the data object and
 * subscribes to its PropertyChanged event, re-raising every change under the same name through
 * FirePropertyChangedEvent, so the grid refreshes even when the data is changed elsewhere.
 * Properties read and write the wrapped object directly and add no checks of their own. Create
 * builds a view model around a fresh data object, while Copy builds one around a new data object
 * filled by CopyFrom, so the copy and the original never share a wrapped instance.
 */
using System;
using XGrid = torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.RoadGenerator.Data;
using torneTec.Visualization.PropertyGrid;
using System.ComponentModel;
using torneTec.Visualization;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    public class VMESNone : VMScenery
    {
        /// <summary>
        /// Assigned only in the constructor and never replaced, so the event subscription made
        /// there always belongs to the object this field holds.
        /// </summary>
        private ESNone m_encapsulatedObject;

        public VMESNone(ESNone environmentSection)
        {
            m_encapsulatedObject = environmentSection;
            // A null environmentSection fails here with a NullReferenceException. After this line
            // the data object holds a reference to this view model through the handler for as long
            // as the data object lives.
            m_encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name passes through unchanged, so a Length change on the data object is
            // reported as Length on this view model, which matches the overriding property the
            // grid is bound to.
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Lets code written against VMScenery reach the wrapped section without knowing its
        /// concrete type.
        /// </summary>
        internal override EnvironmentSection EncapsulatedObject
        {
            get
            {
                return m_encapsulatedObject;
            }
        }

        /// <summary>
        /// Index and S have getters only, so the grid cannot edit the position of the section along
        /// the road through this view model.
        /// </summary>
        public override int Index
        {
            get
            {
                return m_encapsulatedObject.Index;
            }
        }

        public override double Length
        {
            get
            {
                return m_encapsulatedObject.Length;
            }
            set
            {
                // No event is raised here; the change notification comes back through
                // EncapsulatedObject_PropertyChanged if the data object raises one.
                m_encapsulatedObject.Length = value;
            }
        }

        public override double Margin
        {
            get
            {
                return m_encapsulatedObject.Margin;
            }
            set
            {
                m_encapsulatedObject.Margin = value;
            }
        }


        public override string Name
        {
            get
            {
                return m_encapsulatedObject.Name;
            }
            set
            {
                m_encapsulatedObject.Name = value;
            }
        }

        public override double S
        {
            get
            {
                return m_encapsulatedObject.S;
            }
        }

        #region Public methods

        /// <summary>
        /// Erstellt das VMScenery
        /// </summary>
        public new static VMESNone Create()
        {
            // Declared with new, so it hides VMScenery.Create, and a call through VMESNone returns
            // this concrete type.
            ESNone scenerySection = new ESNone();

            return new VMESNone(scenerySection);
        }

        public override VMScenery Copy()
        {
            ESNone copyObject = new ESNone();
            // The copy is a separate ESNone that gets the source's values through CopyFrom, so
            // later edits to the copy do not reach the original.
            copyObject.CopyFrom(m_encapsulatedObject);

            return new VMESNone(copyObject);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets und sets die Type des EnvironmentSection
        /// </summary>
        public override SceneryTypes Type
        {
            get
            {
                // Both Type and TypeForXGrid return the same fixed value, and the setter discards
                // whatever is assigned.
                return SceneryTypes.Batter;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets die Type des EnvironmentSection
        /// </summary>
        public override SceneryTypes TypeForXGrid
        {
            get
            {
                return SceneryTypes.Batter;
            }
        }

        /// <summary>
        /// Gets the ShowInformation of the EnvironmentSection
        /// </summary>        
        [XGrid.LocalizedDisplayName("XGrid_ScenerySectionShowInformation")]
        [HelpID(528482333)]
        [XGrid.LocalizedCategory("XGrid_ScenerySectionCategory")]
        [XGrid.LocalizedDescription("XGrid_ScenerySectionShowInformationDescription")]        
        public XGrid.VMInformationImage ShowInformation
        {
            get
            {
                // Each read builds a new VMInformationImage around the current ShowInformation
                // value, so two reads return different wrapper objects.
                return new XGrid.VMInformationImage(m_encapsulatedObject.ShowInformation);
            }
        }
        #endregion
    }

    /// <summary>
    /// Viewmodel für ESLinear
    /// </summary>
    [Serializable]
    public class VMESLinear : VMScenery
    {
        /// <summary>
        /// Same role as in VMESNone: assigned once in the constructor, which also subscribes to its
        /// change event.
        /// </summary>
        private ESLinear m_encapsulatedObject;

        public VMESLinear(ESLinear environmentSection)
        {
            m_encapsulatedObject = environmentSection;
            m_encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        internal override EnvironmentSection EncapsulatedObject
        {
            get
            {
                return m_encapsulatedObject;
            }
        }

        /// <summary>
        /// Gets und sets der Height des EnvironmentSections
        /// </summary>
        [XGrid.LocalizedCategory("XGrid_ScenerySectionCategory")]
        [XGrid.LocalizedDisplayName("XGrid_ScenerySectionHeight")]
        [HelpID(528482321)]
        [UnitAttribute("m")]
        [StringFormatAttribute("{0:0.##}")]
        [XGrid.LocalizedDescription("XGrid_ScenerySectionHeightDescription")]
        [SortOrder(40)]
        public double Height
        {
            get
            {
                return m_encapsulatedObject.Height;
            }
            set
            {
                // Height exists only on this class; SortOrder 40 sets where it appears in the
                // grid's scenery section category.
                m_encapsulatedObject.Height = value;
            }
        }

        public override int Index
        {
            get
            {
                return m_encapsulatedObject.Index;
            }
        }

        public override double Length
        {
            get
            {
                return m_encapsulatedObject.Length;
            }
            set
            {
                m_encapsulatedObject.Length = value;
            }
        }

        public override double Margin
        {
            get
            {
                return m_encapsulatedObject.Margin;
            }
            set
            {
                m_encapsulatedObject.Margin = value;
            }
        }

        public override string Name
        {
            get
            {
                return m_encapsulatedObject.Name;
            }
            set
            {
                m_encapsulatedObject.Name = value;
            }
        }

        public override double S
        {
            get
            {
                return m_encapsulatedObject.S;
            }
        }

        /// <summary>
        /// Gets die ShowInformation des EnvironmentSection
        /// </summary>        
        [XGrid.LocalizedCategory("XGrid_ScenerySectionCategory")]
        [XGrid.LocalizedDisplayName("XGrid_ScenerySectionShowInformation")]
        [HelpID(528482322)]
        [XGrid.LocalizedDescription("XGrid_ScenerySectionShowInformationDescription")]        
        public XGrid.VMInformationImage ShowInformation
        {
            get
            {
                // As in VMESNone, a new wrapper is built on every read.
                return new XGrid.VMInformationImage(m_encapsulatedObject.ShowInformation);
            }
        }

        #region Public methods

        /// <summary>
        /// Erstellt das VMESLinear-Objekt
        /// </summary>
        public new static VMESLinear Create()
        {
            ESLinear scenerySection = new ESLinear();

            // Hides VMScenery.Create in the same way as VMESNone.Create.
            return new VMESLinear(scenerySection);
        }

        public override VMScenery Copy()
        {
            ESLinear copyObject = new ESLinear();
            // CopyFrom copies onto a fresh ESLinear, so the new view model subscribes to its own
            // data object and not to the source.
            copyObject.CopyFrom(m_encapsulatedObject);

            return new VMESLinear(copyObject);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets und sets die Type des EnvironmentSection
        /// </summary>
        public override SceneryTypes Type
        {
            get
            {
                // Type and TypeForXGrid return the same fixed value; assignments to Type are
                // ignored.
                return SceneryTypes.Bridge;
            }
            set
            {

            }
        }

        /// <summary>
        /// Gets die Type des EnvironmentSection
        /// </summary>
        public override SceneryTypes TypeForXGrid
        {
            get
            {
                return SceneryTypes.Bridge;
            }
        }
        #endregion
    }
}

/*
 * Presents a RaceLineProperty as a VMLineProperty for the property grid, forwarding reads and
 * writes of color and width to the wrapped object. Every change notification from the wrapped
 * object is raised again with the same property name and then followed by an object-changed event.
 * Whether Width can be edited is bound to IsWidthAndLineColorEditable through the dependency
 * binding on Width.
 */
using System;
using Data = torneTec.QuaraRia.RoadGenerator.Data;
using torneTec.QuaraRia.RoadGenerator.Data;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    public class VMRaceLineProperty : VMLineProperty
    {
        #region Fields (1)

        private Data.RaceLineProperty m_encapsulatedObject;

        #endregion Fields 

        #region Constructors (1)

        public VMRaceLineProperty(Data.RaceLineProperty raceLineProperty)
        {
            m_encapsulatedObject = raceLineProperty;
            // Subscribing here means that changes made directly on the data object, not only those
            // made through this view model, reach the grid.
            m_encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
        }

        #endregion Constructors 


        #region Properties (5)

        /// <summary>
        /// Hidden from the grid; Width's DependencyInvokeBinding reads it by name to decide whether
        /// Width is editable.
        /// </summary>
        [Browsable(false)]
        public bool IsWidthAndLineColorEditable
        {
            get { return m_encapsulatedObject.IsWidthAndLineColorEditable; }
        }

        /// <summary>
        /// The color is still readable and writable in code but is not shown as a grid row.
        /// </summary>
        [Browsable(false)]
        public override LineColors LineColor
        {
            get { return m_encapsulatedObject.LineColor; }
            set { m_encapsulatedObject.LineColor = value; }
        }

        /// <summary>
        /// Accepts 0 to 1e6 metres and shows two decimals, so 3.14159 appears as 3.14. The row is
        /// editable only while IsWidthAndLineColorEditable is true.
        /// </summary>
        [RangeCheck(0.0, 1e6)]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [LocalizedCategory("XGrid_LinesCategory")]
        [Unit("m")]
        [LocalizedDisplayName("XGrid_LinesWidth")]
        [XGrid.LocalizedDescription("XGrid_LinesWidthDescription")]
        [torneTec.Visualization.HelpID(528482382)]
        [DependencyInvokeBinding("IsWidthAndLineColorEditable", true)]

        public double Width
        {
            get { return m_encapsulatedObject.Width; }
            set { m_encapsulatedObject.Width = value; }
        }

        /// <summary>
        /// Type and WidthOfLine are read-only overrides that pass the wrapped values through.
        /// </summary>
        public override LineTypes Type
        {
            get { return m_encapsulatedObject.Type; }
        }

        public override double WidthOfLine
        {
            get
            {
                return m_encapsulatedObject.WidthOfLine;
            }
        }


        #endregion Properties 

        #region Methods (1)

        /// <summary>
        /// The property event is raised before the object-changed event, so listeners to the second
        /// event see the named change already announced.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            FireObjectChangedEvent();
        }

        #endregion Methods 
    }
}

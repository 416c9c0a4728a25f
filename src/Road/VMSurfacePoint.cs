/*
 * Wraps a Data.Point so its X and Y coordinates, in metres, can be edited in the property grid,
 * with SurfacePointConverter attached as the type converter. Reads and writes go straight to the
 * wrapped point. Every change on the point is raised again by property name and then followed by
 * an object-changed event.
 */
using System;
using torneTec.QuaraRia.RoadGenerator.Data;
using System.ComponentModel;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using Data = torneTec.QuaraRia.RoadGenerator.Data;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    [TypeConverterAttribute(typeof(SurfacePointConverter))]
    public class VMSurfacePoint : VMBase
    {
        #region Fields (1)

        Data.Point m_encapsulatedObject;

        #endregion Fields 

        #region Constructors (1)

        public VMSurfacePoint(Data.Point point)
        {
            m_encapsulatedObject = point;
            m_encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
        }
        #endregion Constructors 


        #region Properties (3)

        /// <summary>
        /// Returns the same wrapped point, letting code in this assembly reach the data object
        /// behind the view model.
        /// </summary>
        internal Data.Point EncapsulatedObject
        {
            get { return m_encapsulatedObject; }
        }

        /// <summary>
        /// X has SortOrder 3 and Y has SortOrder 2, so their grid order comes from these values,
        /// not from declaration order. Both show two decimals, so 12.345 appears as 12.35.
        /// </summary>
        [SortOrder(3)] 
        [StringFormat("{0:0.##}")]
        [LocalizedDisplayName("XGrid_SurfacePointX")]
        [XGrid.LocalizedDescription("XGrid_PointXDescription")]
        [torneTec.Visualization.HelpID(528482313)]
        [Unit("m")]
        public double X
        {
            get { return m_encapsulatedObject.X; }
            set { m_encapsulatedObject.X = value; }
        }

        [SortOrder(2)]
        [StringFormat("{0:0.##}")]
        [LocalizedDisplayName("XGrid_SurfacePointY")]
        [XGrid.LocalizedDescription("XGrid_PointYDescription")]
        [torneTec.Visualization.HelpID(528482314)]
        [Unit("m")]
        public double Y
        {
            get { return m_encapsulatedObject.Y; }
            set { m_encapsulatedObject.Y = value; }
        }

        #endregion Properties 

        #region Methods (1)

        /// <summary>
        /// The property event comes first and the object-changed event second, the same order the
        /// race-line wrapper uses.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            FireObjectChangedEvent();
        }
        #endregion Methods 
    }
}

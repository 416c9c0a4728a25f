/*
 * Wraps a Surface so its friction and tire parameter can be edited in the property grid, with
 * SurfaceConverter attached as the type converter. Reads and writes go straight to the wrapped
 * surface. Change notifications from the wrapped surface are raised again by name only, without
 * the object-changed event that the point and race-line wrappers add.
 */
using System;
using torneTec.QuaraRia.RoadGenerator.Data;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization;
using Data = torneTec.QuaraRia.RoadGenerator.Data;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    [TypeConverterAttribute(typeof(SurfaceConverter))]
    public class VMSurfaceCondition : VMBase
    {
        #region Fields (1)

        Data.Surface m_encapsulatedObject;

        #endregion Fields 

        #region Constructors (1)

        public VMSurfaceCondition(Data.Surface surface)
        {
            m_encapsulatedObject = surface;
            m_encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);
        }

        #endregion Constructors 


        #region Properties (3)

        /// <summary>
        /// Returns the same wrapped instance, letting code in this assembly reach the data object
        /// behind the view model.
        /// </summary>
        internal Data.Surface EncapsulatedObject
        {
            get { return m_encapsulatedObject; }
        }

        /// <summary>
        /// Limited to the range 0 to 1 and shown with two decimals, so 0.756 displays as 0.76.
        /// </summary>
        [LocalizedCategory("XGrid_SurfaceConditionCategory")]
        [StringFormat("{0:0.##}")]
        [LocalizedDisplayName("XGrid_SurfaceConditionFriction")]
        [XGrid.LocalizedDescription("XGrid_SurfaceConditionFrictionDescription")]
        [torneTec.Visualization.HelpID(528482369)]
        [RangeCheck(0, 1)]
        public double Friction
        {
            get { return m_encapsulatedObject.Friction; }
            set { m_encapsulatedObject.Friction = value; }
        }

        /// <summary>
        /// An enumeration value from the data layer, passed through without any range check.
        /// </summary>
        [LocalizedCategory("XGrid_SurfaceConditionCategory")]
        [LocalizedDisplayName("XGrid_SurfaceConditionTireParameter")]
        [XGrid.LocalizedDescription("XGrid_SurfaceConditionTireParameterDescription")]
        [torneTec.Visualization.HelpID(528482370)]
        public torneTec.QuaraRia.RoadGenerator.Data.SurfaceConditionTypes TireParameter
        {
            get { return m_encapsulatedObject.TireParameter; }
            set { m_encapsulatedObject.TireParameter = value; }
        }

        #endregion Properties 

        #region Methods (1)

        /// <summary>
        /// Forwards the wrapped surface's property name unchanged, so grid bindings use the data
        /// object's names.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion Methods 
    }
}

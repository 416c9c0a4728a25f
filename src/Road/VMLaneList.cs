/*
 * Exposes a LanesList to the property grid through IPropertyGridBaseList, forwarding Count,
 * ListItemType and Item directly to the wrapped list without keeping any state of its own.
 */
using System;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using System.ComponentModel;
using Data = torneTec.QuaraRia.RoadGenerator.Data;
using torneTec.QuaraRia.RoadGenerator.Data;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Used for xGrid displaying
    /// </summary>
    [Serializable]
    [LocalizedDisplayName("XGrid_LaneCategory")]
    [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
    public class VMLaneList : VMBase, IPropertyGridBaseList
    {
        #region Fields (1)

        private Data.LanesList m_encapsulatedObject;

        #endregion Fields 

        #region Constructors (1)

        public VMLaneList(Data.LanesList lanesList)
        {
            m_encapsulatedObject = lanesList;
        }

        #endregion Constructors 

        #region Properties (2)

        /// <summary>
        /// Hidden from the grid rows because these members only serve the list interface.
        /// </summary>
        [Browsable(false)]
        public int Count
        {
            get
            {
                return m_encapsulatedObject.Count;
            }
        }

        [Browsable(false)]
        public Type ListItemType
        {
            get
            {
                return m_encapsulatedObject.ListItemType;
            }
        }

        #endregion
        #region Methods (1)

        /// <summary>
        /// Returns the wrapped list's own item for the index, not a view-model wrapper around it.
        /// </summary>
        public object Item(int index)
        {
            return m_encapsulatedObject.Item(index);
        }

        #endregion Methods 
    }
}

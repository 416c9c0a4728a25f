/*
 * Supplies the drop-down choices for a parent property in the property grid: the available parents
 * of the selected road-network object, written as text, followed by a final "<None>" entry.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    class AvailableParentConverter : TypeConverter
    {
        /// <summary>
        /// Each item must be an EnvironmentObject or the foreach cast throws; an item with ID 7 and
        /// name Main becomes "7: Main".
        /// </summary>
        void Convert(List<object> list, IEnumerable<object> items, IEnumerable<object> additionalItems = null)
        {
            foreach (EnvironmentObject item in items)
            {
                list.Add(item.ID + ": " + item.Name);
            }
            list.Add("<None>");
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            List<object> list = new List<object>();

            // If the grid instance is not a VMRoadNetworkObject or has no encapsulated object,
            // Convert is never called and the returned collection is empty, without even the
            // "<None>" entry.
            if (context.Instance != null && context.Instance is VMRoadNetworkObject)
            {
                VMRoadNetworkObject vmObject = (VMRoadNetworkObject)context.Instance;

                if (vmObject.EncapsulatedObject != null)
                    Convert(list,  vmObject.EncapsulatedObject.AvailableParents);

            }

            return new StandardValuesCollection(list.ToArray());
        }

        /// <summary>
        /// Returning true limits the grid to the listed values; free text is not accepted.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
    }
}

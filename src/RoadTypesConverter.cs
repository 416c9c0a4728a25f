/*
 * Supplies the property grid with a closed drop-down for road types, built from the EnumUtil
 * display string of each RoadTypes member in Enum.GetValues order.
 */
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using System;
using System.ComponentModel;
using System.Linq;

namespace torneTec.QuaraRia.RoadGenerator.GUI
{
    class RoadTypesConverter : TypeConverter
    {
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var enums = from RoadTypes type in Enum.GetValues(typeof(RoadTypes))
                        select type;

            return new StandardValuesCollection((from type in enums
                                                 select EnumUtil.GetEnumDisplayValue(type)).ToArray());
        }
        /// <summary>
        /// Exclusive means the grid offers only these values and no free text entry.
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

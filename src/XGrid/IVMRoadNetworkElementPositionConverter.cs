/*
 * Turns a road network element position into a one-line summary for the property grid. Because the
 * class derives from ExpandableObjectConverter, the grid can still expand the value into its
 * members. ConvertTo joins three lengths in meters and two angles in degrees with the culture's
 * list separator. Every other request goes to the base converter.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;


namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class IVMRoadNetworkElementPositionConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reports the position type itself as a supported target. Conversion to string is
            // reported by the base TypeConverter check below.
            if (destinationType == typeof(IVMRoadNetworkElementPosition))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
                                         CultureInfo culture,
                                         object value,
                                         Type destinationType)
        {
            if ((destinationType == typeof(string)) && (value is IVMRoadNetworkElementPosition))
            {
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                // With an English list separator this gives ", ". For example, X 1.234, Y 5, Z 0,
                // AngleZ 90 and AngleX 0.5 give "1.23m, 5m, 0m, 90°, 0.5°".
                string sep = culture.TextInfo.ListSeparator + " ";
                IVMRoadNetworkElementPosition position = value as IVMRoadNetworkElementPosition;
                // "0.##" rounds to at most two decimals and drops trailing zeros. String.Format is
                // called without a provider, so the decimal mark follows the thread's current
                // culture, not the culture argument.
                return String.Format("{0:0.##}", position.X) + "m" + sep +
                       String.Format("{0:0.##}", position.Y) + "m" + sep +
                       String.Format("{0:0.##}", position.Z) + "m" + sep +
                       String.Format("{0:0.##}", position.AngleZ) + "°" + sep +
                       String.Format("{0:0.##}", position.AngleX) + "°";
            }
            // Values that are not positions, and targets other than string, fall through here.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

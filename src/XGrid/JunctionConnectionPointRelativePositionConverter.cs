/*
 * Summarises a junction connection point's relative position for the property grid. The summary is
 * three lengths and one heading angle, read from its CartesianCoordinates. Deriving from
 * ExpandableObjectConverter keeps the value expandable into its members. Other values and targets
 * go to the base converter.
 */
using SAG = torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class JunctionConnectionPointRelativePositionConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Reports VMPosition as a supported target. String support comes from the base check
            // below.
            if (destinationType == typeof(VMPosition))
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
            if (destinationType == typeof(string) && value is SAG.VMJunctionConnectionPointRelativePosition)
            {
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                // For example, coordinates X 1.5, Y 2, Z 0 and AngleZ 45 give "1.5m, 2m, 0m, 45°"
                // with an English list separator. String.Format uses the thread's current culture
                // for the numbers.
                string sep = culture.TextInfo.ListSeparator + " ";
                SAG.VMJunctionConnectionPointRelativePosition position = value as SAG.VMJunctionConnectionPointRelativePosition;
                return String.Format("{0:0.##}", position.CartesianCoordinates.X) + "m" + sep +
                       String.Format("{0:0.##}", position.CartesianCoordinates.Y) + "m" + sep +
                       String.Format("{0:0.##}", position.CartesianCoordinates.Z) + "m" + sep +
                       String.Format("{0:0.##}", position.CartesianCoordinates.AngleZ) + "°";
            }
            // Values that are not relative positions, and targets other than string, fall through
            // here.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

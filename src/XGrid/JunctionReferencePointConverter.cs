/*
 * Summarises a junction reference point for the property grid. It shows the lateral and height
 * slopes in degrees, then Z in meters, joined by the culture's list separator. The value stays
 * expandable into its members. Other values and targets go to the base converter.
 */
using SAG = torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class JunctionReferencePointConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(SAG.VMJunctionReferencePoint))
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
            // The type test is the as-cast inside. A null or other value falls through to the base
            // call.
            if (destinationType == typeof(string))
            {
                SAG.VMJunctionReferencePoint referencePoint = value as SAG.VMJunctionReferencePoint;
                if (referencePoint != null)
                {
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }
                    string sep = culture.TextInfo.ListSeparator + " ";
                    // The slopes come first, then height. For example, LateralSlope 2.5,
                    // HeightSlope 0 and Z 12.3456 give "2.5°, 0°, 12.35m".
                    return String.Format("{0:0.##}", referencePoint.LateralSlope) + "°" + sep +
                    String.Format("{0:0.##}", referencePoint.HeightSlope) + "°" + sep +
                    String.Format("{0:0.##}", referencePoint.Z) + "m";
                }
            }
            // Targets other than string, and values that are not reference points, end here.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

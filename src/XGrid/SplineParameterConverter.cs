/*
 * Shows the four spline coefficients a, b, c and d, in that order, as one line in a property grid,
 * while the object stays expandable to its individual coefficients. Conversion to text is the only
 * case handled here; all other conversions go to the base converter.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class SplineParameterConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, System.Type DestinationType)
        {
            if (DestinationType == typeof(VMSplineParameter))
            {
                return true;
            }
            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, System.Type DestinationType)
        {
            if (DestinationType == typeof(string) && Value is VMSplineParameter)
            {
                if (Culture == null)
                {
                    Culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                // With a comma list separator, coefficients 1.50, 0.5, 0 and 0.25 render as "1.5,
                // 0.5, 0, 0.25", because 0.## keeps up to two decimals and drops trailing zeros.
                string localListSeparator = Culture.TextInfo.ListSeparator + " ";
                VMSplineParameter Spline = Value as VMSplineParameter;
                return
                    string.Format("{0:0.##}", Spline.a) + localListSeparator +
                    string.Format("{0:0.##}", Spline.b) + localListSeparator +
                    string.Format("{0:0.##}", Spline.c) + localListSeparator +
                    string.Format("{0:0.##}", Spline.d);
            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}

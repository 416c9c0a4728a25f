/*
 * Summarises a spline vector for a property grid as its X and Y position in metres followed by its
 * tangent in degrees, joined by the culture's list separator. The inherited expandable behaviour
 * still exposes the vector's fields when the entry is opened.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class SplineVectorConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, System.Type DestinationType)
        {
            if (DestinationType == typeof(VMSplineVector))
            {
                return true;
            }
            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, System.Type DestinationType)
        {
            if (DestinationType == typeof(string) && Value is VMSplineVector)
            {
                if (Culture == null)
                {
                    Culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                // The separator includes a trailing space, so X = 10, Y = 2.5 and a tangent of 90
                // with a comma separator give "10m, 2.5m, 90°".
                string localListSeparator = Culture.TextInfo.ListSeparator + " ";
                VMSplineVector Spline = Value as VMSplineVector;
                return
                    string.Format("{0:0.##}", Spline.X) + "m" + localListSeparator +
                    string.Format("{0:0.##}", Spline.Y) + "m" + localListSeparator +
                    string.Format("{0:0.##}", Spline.Tangent) + "°";
            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}

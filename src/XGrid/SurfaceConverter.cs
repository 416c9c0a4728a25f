/*
 * Renders a surface condition in a property grid as its friction value followed by its tire
 * parameter, separated by the culture's list separator, and keeps the entry expandable. Other
 * conversions are left to the inherited converter.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class SurfaceConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, System.Type DestinationType)
        {
            if (DestinationType == typeof(VMSurfaceCondition))
            {
                return true;
            }
            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, System.Type DestinationType)
        {
            if (DestinationType == typeof(string) && Value is VMSurfaceCondition)
            {
                if (Culture == null)
                {
                    Culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                String localListSeparator = Culture.TextInfo.ListSeparator + " ";
                VMSurfaceCondition surf = Value as VMSurfaceCondition;
                // Friction is trimmed to at most two decimals while the tire parameter uses its
                // own ToString, so a friction of 0.80 with a comma separator starts the text with
                // "0.8, ".
                return string.Format("{0:0.##}", surf.Friction) + localListSeparator +
                    surf.TireParameter.ToString();
            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}

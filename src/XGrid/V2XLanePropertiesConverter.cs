/*
 * Formats V2X lane properties for a property grid as the radius in metres followed by the number
 * of grid points, joined by the culture's list separator, and keeps the entry expandable.
 * Non-string targets and other values use the inherited converter.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class V2XLanePropertiesConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, System.Type DestinationType)
        {
            if (DestinationType == typeof(VMV2XLaneProperties))
            {
                return true;
            }
            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, System.Type DestinationType)
        {
            if (DestinationType == typeof(string) && Value is VMV2XLaneProperties)
            {
                if (Culture == null)
                {
                    Culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                string localListSeparator = Culture.TextInfo.ListSeparator + " ";
                VMV2XLaneProperties laneProperties = Value as VMV2XLaneProperties;
                // Both values pass through the 0.## format, so a radius of 12.50 and 8 grid points
                // with a comma separator give "12.5m, 8".
                return string.Format("{0:0.##}", laneProperties.Radius)+"m" + localListSeparator + 
                    string.Format("{0:0.##}", laneProperties.NumberOfGridPoints);
            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}

/*
 * Formats a connection-point slope as a short summary for a property grid, and keeps the inherited
 * ability to expand it into its fields. The lateral slope comes first and the height slope second,
 * each shown in degrees and joined by the culture's list separator.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class SlopeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, System.Type DestinationType)
        {
            if (DestinationType == typeof(VMConnectionPointSlope))
            {
                return true;
            }
            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, System.Type DestinationType)
        {
            if (DestinationType == typeof(string) && Value is VMConnectionPointSlope)
            {
                // Without a culture, the current one supplies the separator, so the text follows
                // the user's regional settings.
                if (Culture == null)
                {
                    Culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                string localListSeparator = Culture.TextInfo.ListSeparator + " ";
                VMConnectionPointSlope slope = Value as VMConnectionPointSlope;
                // Each value keeps at most two decimals, so a lateral slope of 2.5 and a height
                // slope of 0.25 with a comma separator give "2.5°, 0.25°".
                return
                    string.Format("{0:0.##}", slope.LateralSlope) +
                        "°" +
                    localListSeparator +
                    string.Format("{0:0.##}", slope.HeightSlope) +
                        "°";
            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}

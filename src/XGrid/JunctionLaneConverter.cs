/*
 * Summarises a junction lane for the property grid as its width in meters followed by its driving
 * direction. The value stays expandable into its members. Other values and targets go to the base
 * converter.
 */
using SAG = torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class JunctionLaneConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            // Reports the lane type itself as a supported target. String support comes from the
            // base check.
            if ((DestinationType == typeof(SAG.VMJunctionLane)))
            {
                return true;
            }

            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context,
                                         CultureInfo Culture,
                                         object Value,
                                         Type DestinationType)
        {
            if ((DestinationType == typeof(string)) && (Value is SAG.VMJunctionLane))
            {
                if (Culture == null)
                {
                    Culture = CultureInfo.CurrentCulture;
                }
                SAG.VMJunctionLane lane = Value as SAG.VMJunctionLane;
                string splitter = Culture.TextInfo.ListSeparator + " ";                
                string meter = "m";
                // Width is written with plain ToString, so it keeps every digit rather than
                // rounding as the position converters do. A width of 3.5 gives "3.5m, " followed
                // by the direction text.
                string retStr = lane.Width.ToString() + meter + splitter;
                retStr += lane.DrivingDirection.ToString();
                return retStr;
            }
            // Values that are not lanes, and targets other than string, fall through here.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
    }
}

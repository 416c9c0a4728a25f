/*
 * Gives a lane-sharing value its grid text from its own ToString. Only that type is converted to
 * string here; other values and target types go to the base TypeConverter.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class V2XLaneSharingTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            if (DestinationType == typeof(VMV2XLaneSharingType))
            {
                return true;
            }

            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, Type DestinationType)
        {
            if (DestinationType == typeof(string))
            {
                // The pattern match both tests and casts, and a null value fails it, so null also
                // reaches the base converter.
                if (Value is VMV2XLaneSharingType type)
                {
                    return type.ToString();
                }
            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
    }
}

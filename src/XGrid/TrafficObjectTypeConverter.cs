/*
 * Lets a property grid show a traffic object by its display name. The converter claims string
 * conversion for any value, but only a traffic object gets its display name; any other value, or
 * any other target type, is handed to the base TypeConverter.
 */
using torneTec.QuaraRia.TrafficObjectManagerUI;
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    class TrafficObjectTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return true;
            }

            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // The pattern match also rejects null, so a null value reaches the base converter.
                if (value is VMTrafficObject trafficObject)
                {
                    return trafficObject.DisplayName;
                }
            }
            
            // Always call base, in case of standard processing.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

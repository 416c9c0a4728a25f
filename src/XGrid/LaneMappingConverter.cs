/*
 * Gives the property grid the text of a VMLaneMapping through the mapping's own ToString. As a
 * plain TypeConverter, it offers no member expansion.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class LaneMappingConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            // Reports the VMLaneMapping type itself as a supported target. String support comes
            // from the base check.
            if ((DestinationType == typeof(VMLaneMapping)))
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
            if ((DestinationType == typeof(string)))
            {
                VMLaneMapping mapping = Value as VMLaneMapping;
                if (mapping != null)
                {
                    // The wording is decided entirely by VMLaneMapping.ToString.
                    return mapping.ToString();
                }
            }
            // Null, other value types, and targets other than string fall through to the base
            // converter.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }       
    }
}

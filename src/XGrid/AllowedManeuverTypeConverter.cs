using System;
using System.ComponentModel;
using System.Globalization;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Shows the allowed maneuvers of a lane link (<see cref="VMAllowedManeuver"/>) as text in the XGrid.
    /// </summary>
    public class AllowedManeuverTypeConverter : TypeConverter
    {
        /// <inheritdoc/>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only conversion to string is added. All other targets are left to the base
            // converter.
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        /// <inheritdoc/>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Any other value or target type, including null, goes to the base TypeConverter. For
            // a string target with a null value, it returns an empty string.
            if (destinationType == typeof(string) && value is VMAllowedManeuver allowedManeuver)
            {
                return allowedManeuver.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

using System;
using System.ComponentModel;
using System.Globalization;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;


namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Class that handles the transformation of road start parameter objects to their string representation.
    /// </summary>
    public class RoadStartParameterConverter : ExpandableObjectConverter
    {
        #region Methods
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        /// <param name="Context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="DestinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>
        /// A bool value indicating whether this converter can convert to the specified type.
        /// </returns>
        public override Boolean CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            // Only VMRoadStartParameter itself is reported. Conversion to string is reported by
            // the base converter.
            if (DestinationType == typeof(VMRoadStartParameter))
            {
                return true;
            }
            return base.CanConvertTo(Context, DestinationType);
        }

        /// <summary>
        /// Converts the given object to another type.
        /// </summary>
        /// <param name="Context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="Culture">A CultureInfo.</param>
        /// <param name="Value">The Object to convert.</param>
        /// <param name="DestinationType">The Type to convert the value to.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType)
        {
            if (DestinationType == typeof(string))
            {
                if (Value is VMRoadStartParameter)
                {
                    if (Culture == null)
                    {
                        Culture = CultureInfo.CurrentCulture;
                    }
                    // The list separator follows the culture argument plus a space.
                    String listSeparator = Culture.TextInfo.ListSeparator + " ";

                    VMRoadStartParameter parameter = Value as VMRoadStartParameter;
                    // Order is X, Y, Z in metres, then AngleZ and AngleX in degrees. Numbers use
                    // the current thread culture, rounded to two decimals. For example 3.14159, 0,
                    // 0, 180 and 0 give "3.14m, 0m, 0m, 180°, 0°".
                    return $"{parameter.X:0.##}m{listSeparator}" +
                        $"{parameter.Y:0.##}m{listSeparator}" +
                        $"{parameter.Z:0.##}m{listSeparator}" +
                        $"{parameter.AngleZ:0.##}°{listSeparator}" +
                        $"{parameter.AngleX:0.##}°";
                }
            }
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
        #endregion Methods
    }
}

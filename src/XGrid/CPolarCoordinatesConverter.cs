using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Class that handles the transformation of VMPolarCoordinates objects to their string representation.
    /// </summary>
    public class PolarCoordinatesConverter : ExpandableObjectConverter
    {
        #region Methods
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>
        /// A bool value indicating whether this converter can convert to the specified type.
        /// </returns>
        public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only this view model type is reported. Conversion to string is reported by the base
            // converter.
            if (destinationType == typeof(VMJunctionConnectionPointRelativePositionInPolarCoordinates))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given object to another type.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value to.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is VMJunctionConnectionPointRelativePositionInPolarCoordinates)
                {
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }
                    // The list separator follows the culture argument plus a space.
                    String listSeparator = culture.TextInfo.ListSeparator + " ";

                    // Never null here, since the type test above passed.
                    VMJunctionConnectionPointRelativePositionInPolarCoordinates polarCoordinates = value as VMJunctionConnectionPointRelativePositionInPolarCoordinates;
                    // Numbers are formatted by the interpolated string with the current thread
                    // culture; only the separator uses the culture argument. "0.##" rounds to two
                    // decimals and drops trailing zeros, so a radius of 12.345 and Phi of 90 give
                    // "12.35m, 90°".
                    return $"{polarCoordinates.Radius:0.##}m{listSeparator}" + $"{polarCoordinates.Phi:0.##}°";
                }
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion Methods
    }
}

using System;
using System.ComponentModel;
using System.Globalization;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    
    /// <summary>
    /// Konvertiert die Cartesischen Koordinaten, sodass diese als positionen/winkel lesbar sind (e.g.: -2,5m, 10,1m, 0m, 20°)
    /// </summary>
    public class CartesianCoordinatesConverter:ExpandableObjectConverter
    {
        #region public functions
        /// <summary>
        /// Gets if this object can convert a different type.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type"></see> that specifies the target data type.</param>
        /// <returns>
        /// true if conversion is possible; otherwise false.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The destinationType parameter is null.</exception>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // This declares the view-model type as a target, so the grid treats the value as
            // convertible and expandable.
            if (destinationType == typeof(VMJunctionConnectionPointRelativePositionInCartesianCoordinates))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified destination type.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo"></see> to use as the current culture.</param>
        /// <param name="value">The <see cref="T:System.Object"></see> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type"></see> to convert the value parameter to.</param>
        /// <returns>
        /// An <see cref="T:System.Object"></see> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The destinationType parameter is null.</exception>
        /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The result is X, Y and Z in metres, then AngleZ in degrees. Each number is shown
            // with at most two decimals, and trailing zeros are dropped. For example, -2.5, 10.1,
            // 0 and 20 give "-2,5m; 10,1m; 0m; 20°" when the culture's list separator is ";" and
            // the decimal mark is ",".
            if (destinationType == typeof (string) 
                && value is VMJunctionConnectionPointRelativePositionInCartesianCoordinates)
            {
                if (culture == null)
                    culture = CultureInfo.CurrentCulture;

                // The separator comes from culture. The numbers are formatted with the current
                // thread culture, because string.Format gets no provider.
                string seperator = culture.TextInfo.ListSeparator + " ";

                VMJunctionConnectionPointRelativePositionInCartesianCoordinates coords = value as VMJunctionConnectionPointRelativePositionInCartesianCoordinates;

                return
                    string.Format("{0:0.##}", coords.X) + "m" + seperator + 
                    string.Format("{0:0.##}",coords.Y) + "m" + seperator +
                    string.Format("{0:0.##}",coords.Z) + "m" + seperator +
                    string.Format("{0:0.##}",coords.AngleZ) + "°";
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion
    }

}

using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Class that handles the transformation of VMLineProperty objects into their string representation.
    /// </summary>
    public class LinePropertyConverter : ExpandableObjectConverter
    {
        #region Methods
        /// <summary>
        /// Returns whether this converter can convert an object of the given type to the type of this converter.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="destinationType">A <see cref="T:System.Type" /> that represents the type you want to convert to.</param>
        /// <returns>
        /// A <see cref="T:System.Boolean" /> indicating whether this converter can convert to the specified type.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Only VMLineProperty itself is reported here. Conversion to string is reported by the
            // base converter.
            if (destinationType == typeof(VMLineProperty))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given object to another type.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">A <see cref="T:System.Globalization.CultureInfo" />.</param>
        /// <param name="value">The <see cref="T:System.Object" /> to convert.</param>
        /// <param name="destinationType">The <see cref="T:System.Type" /> to convert the <paramref name="value" /> parameter to.</param>
        /// <returns>
        /// The converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Both conditions must hold. Anything else goes to the base conversion.
            if (destinationType == typeof(string) && value is VMLineProperty)
            {
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                // The collapsed grid row shows only Type as text. Other members appear only as
                // expandable children.
                var result = ((VMLineProperty)value).Type.ToString();
                return result;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
        #endregion Methods
    }
}

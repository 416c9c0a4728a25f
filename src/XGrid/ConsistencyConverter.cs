using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using System.Globalization;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{

    /// <summary>
    /// Konvertiert die Consistency Objekte als lesbare boolsche Werte (ok/not ok)
    /// </summary>
    public class ConsistencyConverter : ExpandableObjectConverter
    {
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
            // This declares IVMConsistency as a target, so consistency objects can be shown as
            // text and still expand to their details.
            if (destinationType == typeof(IVMConsistency))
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
            // Only State decides the label. False gives Label_NotOk, and anything else gives
            // Label_Ok, so both strings follow the resource localisation.
            if (destinationType == typeof(string) && value is IVMConsistency)
            {
                // Culture is not used here, because the labels come straight from the resources.
                IVMConsistency obj = value as IVMConsistency;
                if (!obj.State)
                    return Resources.Label_NotOk;

                return Resources.Label_Ok;
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

    }

}

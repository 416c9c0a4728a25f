/*
 * Gives shape objects an expandable entry in a property grid whose collapsed text is empty, so
 * only the expanded sub-properties carry information. ConvertTo handles the shape-to-string case
 * itself and passes every other request to the inherited converter.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    class ShapeObjectTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(VMShapeObject))
            {
                return true;
            }
            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // For a shape value the result is an empty string regardless of culture; any other
            // value or target type falls through to the base.
            if (destinationType == typeof(string) && value is VMShapeObject)
            {
                if (culture == null)
                {
                    culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                VMShapeObject shape = value as VMShapeObject;
                var result = string.Empty;
                return result;
            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}

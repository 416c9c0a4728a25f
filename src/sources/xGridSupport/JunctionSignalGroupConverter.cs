/*
 * Converts junction reference points for the property grid; as an ExpandableObjectConverter, it
 * lets the grid expand the object into its own properties.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.sources.xGridSupport
{
    public class JunctionSignalGroupConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Reports true when the destination is VMJunctionReferencePoint; other destination types
        /// go to the base converter.
        /// </summary>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(VMJunctionReferencePoint))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A reference point converted to string becomes an empty string, so its collapsed row
            // shows no summary text; every other case is passed to the base converter.
            if (destinationType == typeof(string) && value is VMJunctionReferencePoint)
            {
                if (culture == null)
                {
                    culture = CultureInfo.CurrentCulture;
                }
                string sep = culture.TextInfo.ListSeparator + " ";
                               
                return "";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

}

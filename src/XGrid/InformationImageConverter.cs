/*
 * Shows a VMInformationImage in the property grid as one fixed text from the resource class,
 * whatever image the value holds. Other values and targets go to the base TypeConverter.
 */
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Properties;
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class InformationImageConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            // Reports the VMInformationImage type itself as a supported target. String support
            // comes from the base check.
            if ((DestinationType == typeof(VMInformationImage)))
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

            if ((DestinationType == typeof(string)) && (Value is VMInformationImage))
            {
                // The culture is filled in here, but the text returned below is read from the
                // resource class alone.
                if (Culture == null)
                {
                    Culture = CultureInfo.CurrentCulture;
                }
                return Resources.InformationImageDropDownText;
            }
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}

using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// Class that handles the transformation of lane section objects to their string representation.
    /// </summary>
    public class LaneSectionConverter : ExpandableObjectConverter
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
            // Only the view model types themselves are reported here. Conversion to string is
            // reported by the base converter.
            if (DestinationType == typeof(VMRoadLaneSection) || DestinationType == typeof(VMJunctionLaneSection))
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
                if (Value is VMRoadLaneSection || Value is VMJunctionLaneSection)
                {
                    if (Culture == null)
                    {
                        Culture = CultureInfo.CurrentCulture;
                    }
                    // The separator follows the given culture plus a space. A list separator of
                    // "," gives ", ".
                    string listSeparator = Culture.TextInfo.ListSeparator + " ";

                    // The road and junction branches build the same text from their own type's
                    // Lanes and Width.
                    if (Value is VMRoadLaneSection roadLaneSection)
                    {
                        // The shown count is always one more than Lanes holds. Two entries give "3
                        // Lanes". An empty Lanes gives "1 Lane", the only singular case.
                        var count = roadLaneSection.Lanes.Count + 1;
                        // Width is rounded to at most two decimals, with trailing zeros dropped.
                        // Three entries and a width of 7.5 give "4 Lanes, Width: 7.5m".
                        return $"{count:0.##}{(count == 1 ? " Lane" : " Lanes")}{listSeparator}Width: " +
                            $"{roadLaneSection.Width:0.##}m";
                    }
                    else if (Value is VMJunctionLaneSection junctionLaneSection)
                    {
                        var count = junctionLaneSection.Lanes.Count + 1;
                        return $"{count:0.##}{(count == 1 ? " Lane" : " Lanes")}{listSeparator}Width: " +
                            $"{junctionLaneSection.Width:0.##}m";
                    }
                }
            }
            // Other values and destination types get the base conversion.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
        #endregion Methods
    }
}

using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System;
using System.ComponentModel;
using System.Globalization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{

    /// <summary>
    /// Konvertiert einen Mittelstreifen, sodass dieser als ein Breitenwert der Form STREIFENBREITE + LINKE MARKIERUNG + RECHTE MARKIERUNG angezeigt wird
    /// </summary>
    public class CenterLaneConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Gets if this object can convert a different type.
        /// </summary>
        /// <param name="Context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="DestinationType">A <see cref="T:System.Type"></see> that specifies the target data type.</param>
        /// <returns>
        /// true if conversion is possible; otherwise false.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The destinationType parameter is null.</exception>
        public override bool CanConvertTo(ITypeDescriptorContext Context, Type DestinationType)
        {
            // This declares VMCenterLane as a target, so the grid lets the center lane be shown as
            // text and expanded.
            if (DestinationType == typeof (VMCenterLane)) {
                return true;
            }

            return base.CanConvertTo(Context, DestinationType);
        }

        /// <summary>
        /// Converts the given value object to the specified destination type.
        /// </summary>
        /// <param name="Context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext"></see> that provides a format context.</param>
        /// <param name="Culture">The <see cref="T:System.Globalization.CultureInfo"></see> to use as the current culture.</param>
        /// <param name="Value">The <see cref="T:System.Object"></see> to convert.</param>
        /// <param name="DestinationType">The <see cref="T:System.Type"></see> to convert the value parameter to.</param>
        /// <returns>
        /// An <see cref="T:System.Object"></see> that represents the converted value.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException">The destinationType parameter is null.</exception>
        /// <exception cref="T:System.NotSupportedException">The conversion cannot be performed.</exception>
        public override object ConvertTo(ITypeDescriptorContext Context, CultureInfo Culture, object Value, Type DestinationType)
        {
            // The text is the lane width, then type and line width of the left line, then the same
            // for the right line. Numbers are written with their default ToString and are not
            // rounded.
            if (DestinationType == typeof(string) && Value is VMCenterLane)
            {
                if (Culture == null)
                    Culture = CultureInfo.CurrentCulture;

                VMCenterLane VmCenterLane = Value as VMCenterLane;

                // Every part, including the last, is followed by the separator. With ";", a 3.5 m
                // lane gives "3.5m; <left type>; 0.12m; <right type>; 0.15m; ".
                string seperator = Culture.TextInfo.ListSeparator + " ";
                string unitOfMeasurement = "m";

                string result = VmCenterLane.Width + unitOfMeasurement + seperator;
                // LeftLine and RightLine must both be set, or building the text throws.
                result += VmCenterLane.LeftLine.Type + seperator + VmCenterLane.LeftLine.WidthOfLine + unitOfMeasurement + seperator;
                result += VmCenterLane.RightLine.Type + seperator + VmCenterLane.RightLine.WidthOfLine + unitOfMeasurement + seperator;

                return result;
            }

            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }
    }

}

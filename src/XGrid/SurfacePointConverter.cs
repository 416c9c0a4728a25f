/*
 * Turns a surface point into grid text whose fields depend on its concrete kind: road surface
 * points show X and Y in metres, and junction surface points add their Z angle in degrees. The
 * kind checks run in sequence. A surface point of neither kind, like any non-string target, falls
 * through to the base converter.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using System.Globalization;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    public class SurfacePointConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext Context, System.Type DestinationType)
        {
            if (DestinationType == typeof(VMSurfacePoint))
            {
                return true;
            }
            // Always call the base to see if it can perform the conversion.
            return base.CanConvertTo(Context, DestinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext Context, System.Globalization.CultureInfo Culture, object Value, System.Type DestinationType)
        {
            if (DestinationType == typeof(string) && Value is VMSurfacePoint)
            {
                if (Culture == null)
                {
                    Culture = System.Globalization.CultureInfo.CurrentCulture;
                }
                string localListSeparator = Culture.TextInfo.ListSeparator + " ";
                // The road kind is tested first; a value that matches it returns here and never
                // reaches the junction test.
                if (Value is VMRoadSurfacePoint)
                {
                    VMRoadSurfacePoint VMRoadSurfacePoint = Value as VMRoadSurfacePoint;
                    string strRet = string.Format("{0:0.##}", VMRoadSurfacePoint.X) + "m" + localListSeparator +
                            string.Format("{0:0.##}", VMRoadSurfacePoint.Y) + "m";
                    return strRet;
                }
                if (Value is VMJunctionSurfacePoint)
                {
                    VMJunctionSurfacePoint VMJunctionSurfacePoint = Value as VMJunctionSurfacePoint;
                    // With a comma separator, X = 4, Y = 1.25 and AngleZ = 45 give "4m, 1.25m,
                    // 45°", while a road point with the same X and Y gives "4m, 1.25m".
                    string strRet = string.Format("{0:0.##}", VMJunctionSurfacePoint.X) + "m" + localListSeparator +
                            string.Format("{0:0.##}", VMJunctionSurfacePoint.Y) + "m" + localListSeparator +
                            string.Format("{0:0.##}", VMJunctionSurfacePoint.AngleZ) + "°";
                    return strRet;
                }

            }

            // Always call base, in case of standard processing.
            return base.ConvertTo(Context, Culture, Value, DestinationType);
        }

    }
}

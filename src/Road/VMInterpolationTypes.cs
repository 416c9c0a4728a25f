using System.ComponentModel;
using System.Drawing.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
   /// <summary>
   /// Method of interpolation between height points, chosen in the XGrid with the picture drop-down
   /// <see cref="InterpolationTypesEditor"/>.
   /// </summary>
   [Editor(typeof(InterpolationTypesEditor), typeof(UITypeEditor))]
   public enum VMInterpolationTypes
   {
      /// <summary>
      /// Linear interpolation.
      /// </summary>
      Linear,
      /// <summary>
      /// Smooth interpolation.
      /// </summary>
      Smooth,
      /// <summary>
      /// Cubic interpolation.
      /// </summary>
      Cubic,
   }
}

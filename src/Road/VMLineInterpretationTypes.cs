using System.ComponentModel;
using System.Drawing.Design;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  /// <summary>
  /// How the lane width is measured with respect to the lane lines, chosen in the XGrid with the picture drop-down
  /// <see cref="LineInterpretationTypesEditor"/>.
  /// </summary>
  [Editor(typeof(LineInterpretationTypesEditor), typeof(UITypeEditor))]
  public enum VMLineInterpretationTypes
  {
    /// <summary>
    /// The lane width includes the line.
    /// </summary>
    torneTec,
    /// <summary>
    /// The lane width excludes the line (ISO).
    /// </summary>
    ISO,
  }
}

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using XGrid = torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using Resources = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;
using torneTec.QuaraRia.RoadGenerator.Messages;
using System.Windows;
using torneTec.Visualization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Specifies the friction map type
    /// </summary>
    public enum VMFrictionMapTypes
    {
        /// <summary>
        /// Value of the friction map is kept constant
        /// </summary>
        Constant,
        /// <summary>
        /// Values are referenced in the friction table
        /// </summary>
        Table,
    }
}

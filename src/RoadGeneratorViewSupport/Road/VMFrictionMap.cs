using torneTec.QuaraRia.RoadGenerator.Data;
using RD = torneTec.QuaraRia.RoadGenerator.GUI.Resources.Road.RoadDesign;
using torneTec.QuaraRia.RoadGenerator.GUI.Resources;
using torneTec.QuaraRia.RoadGenerator.GUI.Resources.Common;
using torneTec.QuaraRia.RoadGenerator.GUI.DataGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using XGrid = torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using Resources = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;
using torneTec.QuaraRia.RoadGenerator.GUI.Messages;
using torneTec.QuaraRia.RoadGenerator.GUI.UndoRedoMessageService;
using torneTec.Visualization.Messages;
using torneTec.QuaraRia.RoadGenerator.GUI.Controller;
using torneTec.QuaraRia.RoadGenerator.Messages;
using System.Windows;
using torneTec.QuaraRia.RoadGenerator.GUI.Controler;
using torneTec.Visualization;
using torneTec.QuaraRia.RoadGenerator.Data.Strategy;
using torneTec.QuaraRia.RoadGenerator.Data.InputChecker;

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

using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

/// <summary>
/// Position of a road network element (the start parameter of a road, the reference position of a junction).
/// </summary>
[TypeConverter(typeof(XGrid.IVMRoadNetworkElementPositionConverter))]
public interface IVMRoadNetworkElementPosition : INotifyPropertyChanged
{
    /// <summary>
    /// Gets or sets the x-coordinate [m].
    /// </summary>
    double X { get; set; }

    /// <summary>
    /// Gets or sets the y-coordinate [m].
    /// </summary>
    double Y { get; set; }

    /// <summary>
    /// Gets the z-coordinate [m].
    /// </summary>
    double Z { get; }

    /// <summary>
    /// Gets the heading angle [°].
    /// </summary>
    double AngleZ { get; set; }

    /// <summary>
    /// Gets the lateral slope angle [°].
    /// </summary>
    double AngleX { get; }

    /// <summary>
    /// Releases the resources of this instance.
    /// </summary>
    void Dispose();
}

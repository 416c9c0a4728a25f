namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// Consistency information of a road network element (connection point, route, route section, junction, trajectory),
    /// shown in the XGrid as ok/not ok by the <see cref="XGrid.ConsistencyConverter"/>.
    /// </summary>
    public interface IVMConsistency
    {
        /// <summary>
        /// Gets whether the element is consistent.
        /// </summary>
        bool State { get; }
    }
}

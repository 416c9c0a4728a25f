namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
	/// <summary>
	/// Type of element selected in the road network view.
	/// </summary>
	public enum RoadNetworkSelectionTypes
	{
		/// <summary>
		/// A road or a junction is selected.
		/// </summary>
		RoadOrJunction,
		/// <summary>
		/// A connection point is selected.
		/// </summary>
		ConnectionPoint,
		/// <summary>
		/// A position marker is selected.
		/// </summary>
		PositionMarker,
		/// <summary>
		/// A signal group is selected.
		/// </summary>
		SignalGroup,
		/// <summary>
		/// A route is selected.
		/// </summary>
		Route,
		/// <summary>
		/// A route section is selected.
		/// </summary>
		RouteSection,
		/// <summary>
		/// A road network object is selected.
		/// </summary>
		Object,
	}
}

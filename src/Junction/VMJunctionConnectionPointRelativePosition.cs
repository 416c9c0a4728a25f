using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using System;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
	/// <summary>
	/// The view model for encapsulating the <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.JunctionConnectionPointPosition"/> object. The view model provided with this class contains
	/// cartesian and polar view models.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(JunctionConnectionPointRelativePositionConverter))]
	public class VMJunctionConnectionPointRelativePosition : VMPropertyReferenceContainer
	{
		private VMJunctionConnectionPointRelativePositionInCartesianCoordinates cartesianCoordinates;

		private VMJunctionConnectionPointRelativePositionInPolarCoordinates polarCoordinates;

		/// <summary>
		///  Gets the cartesian coordinates of the relative position.
		/// </summary>
		[LocalizedDescription("XGrid_ConnectionPointPositionCartesianCoordinatesDescription")]
		[LocalizedDisplayName("XGrid_ConnectionPointPositionCartesianCoordinates")]
		[HelpID(528482534)]
		public VMJunctionConnectionPointRelativePositionInCartesianCoordinates CartesianCoordinates => cartesianCoordinates;

		/// <summary>
		/// Gets the polar coordinates of the relative position.
		/// </summary>
		[LocalizedDescription("XGrid_ConnectionPointPositionPolarCoordinatesDescription")]
		[LocalizedDisplayName("XGrid_ConnectionPointPositionPolarCoordinates")]
		[HelpID(528482535)]
		public VMJunctionConnectionPointRelativePositionInPolarCoordinates PolarCoordinates => polarCoordinates;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionConnectionPointRelativePosition" /> class. 
		/// </summary>
		/// <param name="position">The <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.JunctionConnectionPointPosition" /> object to encapsulate.</param>
		public VMJunctionConnectionPointRelativePosition(JunctionConnectionPointPosition position) : base(position)
		{
			// Both child view models wrap the same position object, so an edit made through one is
			// at once visible through the other.
			cartesianCoordinates = new VMJunctionConnectionPointRelativePositionInCartesianCoordinates(position);
			// Child notifications are re-raised with a prefix naming the child, so listeners can
			// tell which view the change came from.
			cartesianCoordinates.PropertyChanged += CartesianCoordinates_PropertyChanged;
			// Both children subscribe to the same model and forward every name, so one model
			// change reaches this object twice, once with each prefix.
			polarCoordinates = new VMJunctionConnectionPointRelativePositionInPolarCoordinates(position);
			polarCoordinates.PropertyChanged += PolarCoordinates_PropertyChanged;
			IsAliasSupported = false;
		}

		private void CartesianCoordinates_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// For example, a change of X reported by the cartesian child is raised here as
			// "CartesianCoordinates.X".
			FirePropertyChangedEvent("CartesianCoordinates." + e.PropertyName);
		}

		/// <summary>
		/// Does task associated with a disposed justification.
		/// </summary>
		public override void Dispose()
		{
			// Handlers are detached before each child is disposed, so no child event reaches this
			// object once teardown starts.
			if (cartesianCoordinates != null)
			{
				cartesianCoordinates.PropertyChanged -= CartesianCoordinates_PropertyChanged;
				cartesianCoordinates.Dispose();
			}
			if (polarCoordinates != null)
			{
				polarCoordinates.PropertyChanged -= PolarCoordinates_PropertyChanged;
				polarCoordinates.Dispose();
			}
			base.Dispose();
		}

		private void PolarCoordinates_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// For example, a change of Radius reported by the polar child is raised here as
			// "PolarCoordinates.Radius".
			FirePropertyChangedEvent("PolarCoordinates." + e.PropertyName);
		}
	}
}

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
	/// <summary>
	/// The view model for encapsulating the <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.JunctionConnectionPointPosition"/> object.The view model manages
	/// the properties of the polar coordinates for relative position.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(PolarCoordinatesConverter))]
	public class VMJunctionConnectionPointRelativePositionInPolarCoordinates : VMPropertyReferenceContainer
	{
		/// <summary>
		/// This is the same position object that backs the cartesian view. This class only detaches
		/// its handler from it and never disposes it.
		/// </summary>
		private JunctionConnectionPointPosition encapsulatedObject;

		/// <summary>
		///  Gets or sets the phi of the polar coordinates for relative position of the junction.
		/// </summary>
		[LocalizedDescription("XGrid_PositionPhiDescription")]
		[LocalizedDisplayName("XGrid_PositionPhi")]
		[SortOrder(10)]
		[StringFormat("{0:0.##}")]
		[Unit("°")]
		[HelpID(528482453)]
		public double Phi
		{
			get
			{
				// No conversion between polar and cartesian values happens in this class. It only
				// reads and writes the model's Phi and Radius.
				return encapsulatedObject.Phi;
			}
			set
			{
				encapsulatedObject.Phi = value;
			}
		}

		/// <summary>
		///  Gets or sets the radius of the polar coordinates for relative position of the junction.
		/// </summary>
		[LocalizedDescription("XGrid_PositionRadiusDescription")]
		[LocalizedDisplayName("XGrid_PositionRadius")]
		[SortOrder(20)]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		[HelpID(528482454)]
		public double Radius
		{
			get
			{
				return encapsulatedObject.Radius;
			}
			set
			{
				encapsulatedObject.Radius = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionConnectionPointRelativePositionInPolarCoordinates" /> class.
		/// </summary>
		/// <param name="position">The <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.JunctionConnectionPointPosition"/> object to encapsulate.</param>
		public VMJunctionConnectionPointRelativePositionInPolarCoordinates(JunctionConnectionPointPosition position) : base(position)
		{
			encapsulatedObject = position;
			// The view model listens to the model, so edits made through the cartesian view are
			// re-raised here as well.
			encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
			IsAliasSupported = false;
		}

		/// <summary>
		/// Does task associated with a disposed justification.
		/// </summary>
		public override void Dispose()
		{
			if (encapsulatedObject != null)
			{
				// Detaching keeps the shared model from calling this view model after disposal.
				encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			}
			base.Dispose();
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every name the model reports is forwarded, including names this view does not
			// expose.
			FirePropertyChangedEvent(e.PropertyName);
		}
	}
}

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
	/// <summary>
	/// The view model for encapsulating the <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.JunctionConnectionPointPosition"/> object. The view model manages
	/// the properties of the cartesian coordinates for relative position.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(CartesianCoordinatesConverter))]
	public class VMJunctionConnectionPointRelativePositionInCartesianCoordinates : VMPropertyReferenceContainer
	{
		/// <summary>
		/// This object is shared with the polar view model and the parent. This class only detaches
		/// its handler from it and never disposes it.
		/// </summary>
		private JunctionConnectionPointPosition encapsulatedObject;

		/// <summary>
		///  Gets or sets the angle of the relative position of the junction.
		/// </summary>
		[LocalizedDescription("XGrid_PositionAngleZDescription")]
		[LocalizedDisplayName("XGrid_PositionAngleZ")]
		[SortOrder(20)]
		[StringFormat("{0:0.##}")]
		[Unit("°")]
		[HelpID(528482316)]
		public double AngleZ
		{
			get
			{
				// The properties pass straight through to the model with no range check or
				// clamping, so any double, NaN included, reaches the model unchanged.
				return encapsulatedObject.AngleZ;
			}
			set
			{
				encapsulatedObject.AngleZ = value;
			}
		}

		/// <summary>
		///  Gets or sets the x-coordinate of the relative position of the junction.
		/// </summary>
		[LocalizedDescription("XGrid_PositionXDescription")]
		[LocalizedDisplayName("XGrid_PositionX")]
		[SortOrder(50)]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		[HelpID(528482317)]
		public double X
		{
			get
			{
				return encapsulatedObject.X;
			}
			set
			{
				encapsulatedObject.X = value;
			}
		}

		/// <summary>
		///  Gets or sets the y-coordinate of the relative position of the junction.
		/// </summary>
		[LocalizedDescription("XGrid_PositionYDescription")]
		[LocalizedDisplayName("XGrid_PositionY")]
		[SortOrder(40)]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		[HelpID(528482318)]
		public double Y
		{
			get
			{
				return encapsulatedObject.Y;
			}
			set
			{
				encapsulatedObject.Y = value;
			}
		}

		/// <summary>
		/// Gets or sets the z-ccordinate of the relative position of the junction.
		/// </summary>
		[LocalizedDescription("XGrid_PositionZDescription")]
		[LocalizedDisplayName("XGrid_PositionZ")]
		[SortOrder(30)]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		[HelpID(528482319)]
		public double Z
		{
			get
			{
				return encapsulatedObject.Z;
			}
			set
			{
				encapsulatedObject.Z = value;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionConnectionPointRelativePositionInCartesianCoordinates" /> class.
		/// </summary>
		/// <param name="position">The <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.JunctionConnectionPointPosition"/> object to encapsulate.</param>
		public VMJunctionConnectionPointRelativePositionInCartesianCoordinates(JunctionConnectionPointPosition position) : base(position)
		{
			encapsulatedObject = position;
			// The view model listens to the model, so changes made from any source, the polar view
			// included, are re-raised here for the grid.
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
				// Without this, the model keeps a reference to this view model through the event
				// and keeps calling it after disposal.
				encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			}
			base.Dispose();
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Names are forwarded unfiltered, so the grid also receives names of model properties
			// this view does not expose.
			FirePropertyChangedEvent(e.PropertyName);
		}
	}
}

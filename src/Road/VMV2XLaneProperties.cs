using System.ComponentModel;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
	/// <summary>
	/// View Model for V2X Lane Properties
	/// </summary>
	[TypeConverter(typeof(V2XLanePropertiesConverter))]
	public class VMV2XLaneProperties : VMPropertyReferenceContainer
	{
		/// <summary>
		/// This field is not readonly because Dispose clears it. Any property access after Dispose
		/// dereferences null and throws.
		/// </summary>
		private IV2XLaneProperties encapsulatedObject = null;

		/// <summary>
		/// Create a View Model
		/// </summary>
		/// <param name="encapsulatedObject">Encapsulated Model</param>
		public VMV2XLaneProperties(IV2XLaneProperties encapsulatedObject) :
			base(encapsulatedObject)
		{
			this.encapsulatedObject = encapsulatedObject;
			// The handler ties this view model's lifetime to the model until Dispose unsubscribes.
			this.encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
		}

		#region Properties

		/// <summary>
		/// Gets or Sets the radius of the V2X lane.
		/// </summary>
		[LocalizedDisplayName("XGrid_V2XRadius")]
		[LocalizedDescription("XGrid_V2XRadiusDescription")]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		[SortOrder(100)]
		[HelpID(503316491)]
		public double Radius
		{
			get => encapsulatedObject.Radius;
			set => encapsulatedObject.Radius = value;
		}

		/// <summary>
		/// Gets or sets the number of grid points for the shape description in the OpenDRIVE road network file.
		/// </summary>
		[LocalizedDisplayName("XGrid_V2XGridPoints")]
		[LocalizedDescription("XGrid_V2XGridPointsDescription")]
		[SortOrder(95)]
		[HelpID(503316492)]
		public int NumberOfGridPoints
		{
			get => encapsulatedObject.NumberOfGridPoints;
			set => encapsulatedObject.NumberOfGridPoints = value;
		}

		/// <summary>
		/// Gets or Sets the attribute type of the V2X lane.
		/// </summary>
		[LocalizedDisplayName("XGrid_V2XLaneAttributeType")]
		[LocalizedDescription("XGrid_V2XLaneAttributeTypeDescription")]
		[SortOrder(90)]
		[HelpID(503316493)]
		public V2XLaneAttributeType LaneAttribute
		{
			get => encapsulatedObject.LaneAttribute;
			set => encapsulatedObject.LaneAttribute = value;
		}
		
		/// <summary>
		/// Gets the lane sharing of a V2X lane.
		/// </summary>
		[LocalizedDisplayName("XGrid_V2XLaneSharingType")]
		[LocalizedDescription("XGrid_V2XLaneSharingTypeDescription")]
		[SortOrder(85)]
		[HelpID(503316494)]
		public VMV2XLaneSharingType LaneSharing => new VMV2XLaneSharingType(encapsulatedObject);

		/// <summary>
		/// Gets or Sets the signal group id for a V2X lane.
		/// </summary>
		[LocalizedCategory("XGrid_V2XCategory")]
		[LocalizedDisplayName("XGrid_SignalGroupID")]
		[LocalizedDescription("XGrid_SignalGroupIDDescription")]
		[HelpID(503316495)]
		public int SignalGroupID { get => encapsulatedObject.SignalGroupID; set => encapsulatedObject.SignalGroupID = value; }

		#endregion

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public override void Dispose()
		{
			// After the first call the field is null, so a repeated Dispose skips the unsubscribe
			// and only reaches the base again.
			if (encapsulatedObject != null)
				encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			encapsulatedObject = null;

			base.Dispose();
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the property name is forwarded. Unlike the spline vector view model, no
			// object-changed event is raised.
			FirePropertyChangedEvent(e.PropertyName);
		}
	}
}

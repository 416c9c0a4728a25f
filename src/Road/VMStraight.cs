using System;
using System.ComponentModel;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using SegmentTypes = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.SegmentTypes;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
	/// <summary>
	/// VMStraight
	/// </summary>
	[Serializable]
	public class VMStraight : VMSegment
	{
		#region Variables
		/// <summary>
		/// Typed as Straight so the length can be written back. A null straight throws when the
		/// constructor subscribes.
		/// </summary>
		private Straight encapsulatedObject;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="VMStraight"/> class.
		/// </summary>
		/// <param name="straight">The straight.</param>
		public VMStraight(Straight straight) : base(straight)
		{
			encapsulatedObject = straight;

			// Forwards model changes under the same property name, so the grid refreshes. The
			// handler is detached in Dispose.
			encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
		}

		#region Properties
		internal override Segment EncapsulatedObject
		{
			get { return encapsulatedObject; }
		}

		/// <summary>
		/// Gets the index.
		/// </summary>
		/// <value>
		/// The index.
		/// </value>
		public override int Index => encapsulatedObject.Index;

		/// <summary>
		/// Gets and sets the length of the straight
		/// </summary>
		/// <value>
		/// The length of the segment.
		/// </value>
		public override double Length
		{
			get => encapsulatedObject.Length;
			// Unlike VMSpline, the length is editable and written straight into the model.
			set => encapsulatedObject.Length = value;
		}

		/// <summary>
		/// Gets and sets the name of the segment
		/// </summary>
		/// <value>
		/// The name of the segment.
		/// </value>
		public override string Name
		{
			get => encapsulatedObject.Name;
			set => encapsulatedObject.Name = value;
		}

		/// <summary>
		/// Gets the start position along the road.
		/// </summary>
		/// <value>
		/// The start position along the road.
		/// </value>
		public override double S => encapsulatedObject.S;

		/// <summary>
		/// Gets and sets the type of the segment
		/// </summary>
		/// <value>
		/// The type of the segment.
		/// </value>
		public override SegmentTypes Type
		{
			get { return SegmentTypes.Straight; }
			// Assignment is ignored, so the type always stays Straight.
			set { }
		}

		/// <summary>
		/// Gets the type of the segment for xgrid.
		/// </summary>
		/// <value>
		/// The type of the segment for xgrid.
		/// </value>
		public override SegmentTypes TypeForXGrid => SegmentTypes.Straight;
		#endregion

		/// <summary>
		/// Creates a new VMStraight.
		/// </summary>
		/// <returns></returns>
		public static VMStraight Create()
		{
			// The new straight keeps whatever defaults Straight sets, including its length.
			Straight straight = new Straight();
			return new VMStraight(straight);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public override void Dispose()
		{
			// Only the subscription is removed. The straight itself is not disposed here.
			if (encapsulatedObject != null)
			{
				encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			}

			base.Dispose();
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			FirePropertyChangedEvent(e.PropertyName);
		}
	}
}

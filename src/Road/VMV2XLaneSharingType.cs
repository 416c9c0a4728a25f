using System;
using System.Drawing.Design;
using System.Linq;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
	/// <summary>
	/// View Model for V2X Lane Sharing Type.
	/// </summary>
	[TypeConverter(typeof(V2XLaneSharingTypeConverter))]
	[Editor(typeof(V2XLaneSharingTypeEditor), typeof(UITypeEditor))]
	public class VMV2XLaneSharingType
	{
		/// <summary>
		/// Get the encapsulated object of type <see cref="IV2XLaneProperties"/>
		/// </summary>
		public IV2XLaneProperties EncapsulatedObject { get; private set; }

		/// <summary>
		/// Get or set the lane sharing type.
		/// </summary>
		public V2XLaneSharingType LaneSharing
		{
			get
			{
				return EncapsulatedObject.LaneSharing;
			}
			set
			{
				EncapsulatedObject.LaneSharing = value;
			}
		}

		/// <summary>
		/// Constructor of type <see cref="VMV2XLaneSharingType"/>
		/// </summary>
		/// <param name="encapsulatedObject"></param>
		public VMV2XLaneSharingType(IV2XLaneProperties encapsulatedObject)
		{
			// There is no null check, but LaneSharing and ToString dereference this object.
			this.EncapsulatedObject = encapsulatedObject;
		}

		/// <summary>
		/// Overwrites ToString
		/// </summary>
		/// <returns>Lane Sharing as string</returns>
		public override string ToString()
		{
			var laneSharingTypes = Enum.GetValues(typeof(V2XLaneSharingType)).Cast<V2XLaneSharingType>();
			// If the enum defines a zero member, HasFlag is true for it on every value, so that
			// member is always counted.
			var selectedTypes = laneSharingTypes.Where(type => EncapsulatedObject.LaneSharing.HasFlag(type));
			int count = selectedTypes.Count();
			// A display name is shown only for exactly one flag. Otherwise the count is shown, for
			// example three flags give "3 types selected" and none give "0 types selected".
			if (count == 1)
			{
				return EnumUtil.GetEnumDisplayValue(selectedTypes.First());
			}
			else
			{
				return count + " types selected";
			}
		}
	}
}

using System;
using System.ComponentModel;
using System.Drawing.Design;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

using Colors = System.Drawing.Color;
using torneTec.QuaraRia.RoadGenerator.Messages;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core;
using torneTec.ScenarioManagement.ScenarioAccess.Data;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
	/// <summary>
	/// Base view model for a PositionMarker. Its properties read the marker through direct casts.
	/// The marker must be a PlaceableItem, DetailedElement, UniqueID, NamedElement and
	/// OwnedElement, or those members throw InvalidCastException.
	/// </summary>
	[System.Serializable]
	public abstract class VMPositionMarker : VMPropertyReferenceContainer, IComparable<VMPositionMarker>
	{
		// ------ Constructor ------
		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="VMPositionMarker"/> class.
		/// </summary>
		/// <param name="marker">Position marker to be encapsulated.</param>
		public VMPositionMarker(PositionMarker marker)
			: base(marker)
		{
			// Kept as PositionMarker for the casts below; the base holds the same instance.
			EncapsulatedObject = marker;
		}

		#endregion

		#region Element specific properties

		/// <summary>
		/// Absolute X-coordinate.
		/// </summary>
		[Browsable(false)]
		public virtual double AbsoluteX
		{
			get
			{
				return ((PlaceableItem)EncapsulatedObject).X;
			}
		}

		/// <summary>
		/// Absolute Y-coordinate.
		/// </summary>
		[Browsable(false)]
		public virtual double AbsoluteY
		{
			get
			{
				return ((PlaceableItem)EncapsulatedObject).Y;
			}
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		[LocalizedCategory("XGrid_Category_PositionMarker")]
		[LocalizedDescription("XGrid_PositionMarker_DescriptionDescription")]
		[LocalizedDisplayName("XGrid_PositionMarker_Description")]
		[SortOrder(90)]
		[HelpID(528482391)]
		public string Description
		{
			get
			{
				return ((DetailedElement)EncapsulatedObject).Description;
			}
			set
			{
				((DetailedElement)EncapsulatedObject).Description = value;
			}
		}

		/// <summary>
		/// Gets the encapsulated position marker.
		/// </summary>
		internal PositionMarker EncapsulatedObject
		{ get; private set; }

		/// <summary>
		/// Gets the name of the owner followed by the type of this element.
		/// </summary>
		[Browsable(false)]
		public string Group
		{
			// An owner named "Road 1" with Type Start gives "Road 1 [Start]". The owner must be a
			// non-null INamedElement, or this throws.
			get { return ((INamedElement)((OwnedElement)EncapsulatedObject).Owner).Name + " [" + ((OwnedElement)EncapsulatedObject).Type.ToString() + "]"; }
		}

		/// <summary>
		/// The ID.
		/// </summary>
		[LocalizedCategory("XGrid_Category_PositionMarker")]
		[LocalizedDescription("XGrid_PositionMarker_IDDescription")]
		[LocalizedDisplayName("XGrid_PositionMarker_ID")]
		[SortOrder(100)]
		[HelpID(528482392)]
		public int ID
		{
			get
			{
				return ((UniqueID)EncapsulatedObject).ID;
			}
			set
			{
				((UniqueID)EncapsulatedObject).ID = value;
			}
		}

		/// <summary>
		/// Gets or sets the name. 
		/// </summary>
		[LocalizedCategory("XGrid_Category_PositionMarker")]
		[LocalizedDescription("XGrid_PositionMarker_NameDescription")]
		[LocalizedDisplayName("XGrid_PositionMarker_Name")]
		[SortOrder(95)]
		[HelpID(528482393)]
		public string Name
		{
			get
			{
				return ((NamedElement)EncapsulatedObject).Name;
			}
			set
			{
				((NamedElement)EncapsulatedObject).Name = value;
			}
		}
		/// <summary>
		/// Specifies the owner of this element.
		/// </summary>
		internal RoadNetworkElement Owner
		{
			get
			{
				// "as" gives null instead of throwing when the owner is not a RoadNetworkElement.
				return (object)((OwnedElement)EncapsulatedObject).Owner as RoadNetworkElement;
			}
		}

		#endregion

		/// <summary>
		/// Implements the IComparable-interface.
		/// </summary>
		/// <param name="other">Object to compare to.</param>
		/// <returns>-1, 0, 1.</returns>
		public int CompareTo(VMPositionMarker other)
		{
			// Orders by ID only, so two markers with the same ID compare equal. A null other
			// throws NullReferenceException.
			return ID.CompareTo(other.ID);
		}
	}
}

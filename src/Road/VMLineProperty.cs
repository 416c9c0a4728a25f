/*
 * Adds a LineType property to VMLinePropertyBase, read and written through the base's wrapped
 * LineProperty. It also keeps context-menu changes away from that property.
 */
using System;
using System.ComponentModel;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
	[Serializable]
	[TypeConverter(typeof(LinePropertyConverter))]
	public class VMLineProperty : VMLinePropertyBase
	{
		#region Construction
		public VMLineProperty(LineProperty encapsulatedObject) : base(encapsulatedObject)
		{
		}
		#endregion

		#region Properties
		[XGrid.LocalizedCategory("XGrid_LinesCategory")]
		[XGrid.LocalizedDescription("XGrid_LinesTypeDescription")]
		[XGrid.LocalizedDisplayName("XGrid_LinesType")]
		[SortOrder(100)]
		[HelpID(528482729)]
		public ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.LineTypes Type
		{
			get { return EncapsulatedObject.LineType; }
			set { EncapsulatedObject.LineType = value; }
		}
		#endregion

		#region Methods
		protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
		{
			// For "Type" the method returns without calling the base, so no base menu changes
			// apply to it. The null-conditional compare sends a null name on to the base.
			if (propertyName?.Equals("Type") == true)
			{
				return;
			}

			base.ModifyContextMenuItems(items, propertyName);
		}
		#endregion
	}
}

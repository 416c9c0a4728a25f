/*
 * Wraps a LineConnector for the property grid, exposing its line type and a child view model for
 * its line. The child's class (bicolor, dash or solid) is picked from the line's own Type. The
 * constructor subscribes to changes, builds the child, and then maps the grid name "Type" to the
 * connector's "LineType". When the connector reports "Line", the child is rebuilt, and the
 * object-changed event follows the property-changed event.
 */
using System;
using System.ComponentModel;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class VMLine : VMPropertyReferenceContainer
	{
		internal LineConnector EncapsulatedObject { get; }

		#region Construction
		public VMLine(LineConnector encapsulatedObject)
			: base(encapsulatedObject)
		{
			EncapsulatedObject = encapsulatedObject;
			EncapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;

			// Leaves Line null when the connector has no line or its type matches none of the
			// three cases.
			UpdateLine();

			// Links this wrapper's "Type" to the connector's "LineType" name.
			ExtendMapping("Type", "LineType", EncapsulatedObject);
		}
		#endregion

		#region Properties
		[XGrid.LocalizedDescription("XGrid_LineLineDescription")]
		[XGrid.LocalizedDisplayName("XGrid_LineLine")]
		[SortOrder(90)]
		[HelpID(528482726)]
		public VMSolidLine Line { get; private set; }

		[XGrid.LocalizedDescription("XGrid_LineTypeDescription")]
		[XGrid.LocalizedDisplayName("XGrid_LineType")]
		[SortOrder(100)]
		[HelpID(528482727)]
		public SingleLineTypes Type
		{
			get { return EncapsulatedObject.LineType; }
			set { EncapsulatedObject.LineType = value; }
		}
		#endregion

		#region Methods
		public override void Dispose()
		{
			Line?.Dispose();

			if (EncapsulatedObject != null)
			{
				EncapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			}
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			FirePropertyChangedEvent(e.PropertyName);

			// Only a replaced line object needs a new child; changes to other properties just pass
			// through.
			if (e.PropertyName.Equals("Line"))
			{
				UpdateLine();

				FireObjectChangedEvent();
			}
		}

		private void UpdateLine()
		{
			if (EncapsulatedObject.Line != null)
			{
				switch (EncapsulatedObject.Line.Type)
				{
					// Each case disposes the previous child before replacing it, so at most one
					// child stays subscribed. The "as" cast yields null if the line object is not
					// of the matching class.
					case SingleLineTypes.eBicolor:
						Line?.Dispose();
						Line = new VMBicolorLine(EncapsulatedObject.Line as BicolorLine);
						break;
					case SingleLineTypes.eDash:
						Line?.Dispose();
						Line = new VMDashLine(EncapsulatedObject.Line as DashLine);
						break;
					case SingleLineTypes.eSolid:
						Line?.Dispose();
						Line = new VMSolidLine(EncapsulatedObject.Line as SolidLine);
						break;
				}
			}
		}
		#endregion
	}
}

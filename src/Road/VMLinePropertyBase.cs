/*
 * Wraps a LineProperty for the property grid and builds child view models from its LineConnector
 * chain. Line1 is built for that connector, while Line2 and LineSpacing exist only when it has an
 * AdditionalConnector. UpdateLines runs at construction and whenever the wrapped object reports
 * LineType or LineCount. FilterModify hides any of the three children that is null, and Dispose
 * releases the children and detaches the handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
	[Serializable]
	[TypeConverter(typeof(LinePropertyConverter))]
	public class VMLinePropertyBase : VMPropertyReferenceContainer
	{
		#region Construction

		public VMLinePropertyBase(LineProperty encapsulatedObject) : base(encapsulatedObject)
		{
			this.encapsulatedObject = encapsulatedObject;
			this.encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;

			// The children have to exist before the grid first asks for descriptors, or
			// FilterModify would hide them.
			UpdateLines();
		}

		#endregion

		#region Properties

		internal LineProperty EncapsulatedObject
		{
			get { return encapsulatedObject; }
		}

		[Expanded(true)]
		[XGrid.LocalizedCategory("XGrid_LinesCategory")]
		[XGrid.LocalizedDescription("XGrid_LinesLine1Description")]
		[XGrid.LocalizedDisplayName("XGrid_LinesLine1")]
		[SortOrder(70)]
		[HelpID(528482696)]
		public VMLine Line1
		{
			get { return line1; }
		}

		[Expanded(true)]
		[XGrid.LocalizedCategory("XGrid_LinesCategory")]
		[XGrid.LocalizedDescription("XGrid_LinesLine2Description")]
		[XGrid.LocalizedDisplayName("XGrid_LinesLine2")]
		[SortOrder(60)]
		[HelpID(528482697)]
		public VMLine Line2
		{
			get { return line2; }
		}

		[XGrid.LocalizedCategory("XGrid_LinesCategory")]
		[XGrid.LocalizedDescription("XGrid_LinesLineCountDescription")]
		[XGrid.LocalizedDisplayName("XGrid_LinesLineCount")]
		[SortOrder(90)]
		[HelpID(528482698)]
		public int LineCount
		{
			get { return encapsulatedObject.LineCount; }
			set { encapsulatedObject.LineCount = value; }
		}

		[Expanded(true)]
		[XGrid.LocalizedCategory("XGrid_LinesCategory")]
		[XGrid.LocalizedDescription("XGrid_LinesLineSpacingDescription")]
		[XGrid.LocalizedDisplayName("XGrid_LinesLineSpacing")]
		[SortOrder(40)]
		[HelpID(528482699)]
		public VMLineSpacing LineSpacing
		{
			get { return lineSpacing; }
		}

		[XGrid.LocalizedCategory("XGrid_LinesCategory")]
		[XGrid.LocalizedDescription("XGrid_LinesWidthOfLineDescription")]
		[XGrid.LocalizedDisplayName("XGrid_LinesWidthOfLine")]
		[SortOrder(80)]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		[HelpID(528482417)]
		public double WidthOfLine
		{
			// Has no setter, so the width can only change in the wrapped object.
			get { return encapsulatedObject.WidthOfLine; }
		}

		[Browsable(false)]
		public List<SolidLine> Lines
		{
			// Builds a new list on each read, and Cast throws InvalidCastException if any element
			// is not a SolidLine.
			get { return encapsulatedObject.Lines.Cast<SolidLine>().ToList(); }
		}

		#endregion

		#region Methods

		public override void Dispose()
		{
			line1?.Dispose();
			line2?.Dispose();
			lineSpacing?.Dispose();

			if (encapsulatedObject != null)
			{
				encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			}

			base.Dispose();
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A change of type or count can add or remove connectors, so the children are rebuilt
			// first and object-changed fires before the property notification.
			if (e.PropertyName.Equals("LineType") || e.PropertyName.Equals("LineCount"))
			{
				UpdateLines();

				FireObjectChangedEvent();
			}

			FirePropertyChangedEvent(e.PropertyName);
		}

		protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
		{
			// Returns null instead of the base result while a child is missing, for example
			// LineSpacing and Line2 when there is only one connector.
			if (originalPropertydescriptor.Name.Equals("LineSpacing") && LineSpacing == null)
			{
				return null;
			}

			if (originalPropertydescriptor.Name.Equals("Line1") && Line1 == null)
			{
				return null;
			}

			if (originalPropertydescriptor.Name.Equals("Line2") && Line2 == null)
			{
				return null;
			}

			return base.FilterModify(originalPropertydescriptor);
		}

		private void UpdateLines()
		{
			if (encapsulatedObject.LineConnector != null)
			{
				// Line1 is disposed and rebuilt on every call, even when the connector object is
				// unchanged.
				line1?.Dispose();
				line1 = new VMLine(encapsulatedObject.LineConnector as LineConnector);

				if (encapsulatedObject.LineConnector.AdditionalConnector != null)
				{
					line2?.Dispose();
					line2 = new VMLine(encapsulatedObject.LineConnector.AdditionalConnector as LineConnector);

					// If the spacing wrapper already wraps this same first connector, it is kept
					// and the method returns early. Only line1 and line2 are rebuilt in that case.
					if (lineSpacing?.EncapsulatedObject == encapsulatedObject.LineConnector)
					{
						return;
					}

					lineSpacing?.Dispose();
					lineSpacing = new VMLineSpacing(encapsulatedObject.LineConnector as LineConnector);
				}
				else
				{
					// With no second connector, the second line and the spacing have nothing to
					// show, so both are released and cleared.
					line2?.Dispose();
					line2 = null;

					lineSpacing?.Dispose();
					lineSpacing = null;
				}
			}
			else
			{
				// With no connector at all, every child is released and cleared, so FilterModify
				// hides all three.
				line1?.Dispose();
				line1 = null;

				line2?.Dispose();
				line2 = null;

				lineSpacing?.Dispose();
				lineSpacing = null;
			}
		}
		#endregion

		#region Fields
		private LineProperty encapsulatedObject;

		private VMLine line1;
		private VMLine line2;
		private VMLineSpacing lineSpacing;
		#endregion
	}
}

using System;
using System.ComponentModel;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
	/// <summary>
	/// VMSplineVector
	/// </summary>
	[TypeConverter(typeof(SplineVectorConverter))]
	[Serializable]
	public class VMSplineVector : VMPropertyReferenceContainer
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="VMSplineVector"/> class.
		/// </summary>
		/// <param name="splineVector">The spline vector.</param>
		/// <param name="aliasSupported">if set to <c>true</c> aliases are supported.</param>
		public VMSplineVector(SplineVector splineVector, bool aliasSupported = true) : base(splineVector)
		{
			EncapsulatedObject = splineVector;
			IsAliasSupported = aliasSupported;
			// The model holds a reference to this view model through this handler until Dispose
			// removes it. The vector is dereferenced here, so it must not be null.
			EncapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
		}

		/// <summary>
		/// Set only in the constructor. Every property below reads and writes the model directly,
		/// with no copy kept here.
		/// </summary>
		internal SplineVector EncapsulatedObject { get; }

		#region Properties
		/// <summary>
		/// Gets or sets the tangent.
		/// </summary>
		/// <value>
		/// The tangent.
		/// </value>
		[LocalizedDisplayName("XGrid_SplineVectorTangent")]
		[LocalizedDescription("XGrid_SplineVectorTangentDescription")]
		[SortOrder(1)]
		[HelpID(528482529)]
		[StringFormat("{0:0.##}")]
		[Unit("°")]
		public double Tangent
		{
			// No conversion happens here, so the model value is taken in the degrees that the Unit
			// attribute shows.
			get => EncapsulatedObject.Tangent;
			set => EncapsulatedObject.Tangent = value;
		}

		/// <summary>
		/// Gets or sets the x.
		/// </summary>
		/// <value>
		/// The x.
		/// </value>
		[LocalizedDisplayName("XGrid_PointX")]
		[LocalizedDescription("XGrid_PointXDescription")]
		[SortOrder(3)]
		[HelpID(528482530)]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		public double X
		{
			// Sort order is Tangent 1, Y 2, X 3, so Y is listed before X.
			get => EncapsulatedObject.X;
			set => EncapsulatedObject.X = value;
		}

		/// <summary>
		/// Gets or sets the y.
		/// </summary>
		/// <value>
		/// The y.
		/// </value>
		[LocalizedDisplayName("XGrid_PointY")]
		[LocalizedDescription("XGrid_PointYDescription")]
		[SortOrder(2)]
		[HelpID(528482531)]
		[StringFormat("{0:0.##}")]
		[Unit("m")]
		public double Y
		{
			get => EncapsulatedObject.Y;
			set => EncapsulatedObject.Y = value;
		}
		#endregion

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public override void Dispose()
		{
			if (EncapsulatedObject != null)
			{
				// Without this, the model keeps this view model alive and keeps raising events
				// into it after disposal.
				EncapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			}

			base.Dispose();
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Each model change raises both the named property change and the object change.
			FirePropertyChangedEvent(e.PropertyName);
			FireObjectChangedEvent();
		}
	}
}

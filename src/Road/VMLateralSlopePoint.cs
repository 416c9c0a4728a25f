/*
 * Wraps a LateralSlope for display in the property grid. Angle, Gradient and S read and write the
 * wrapped object directly, and every PropertyChanged it raises is re-raised by this wrapper under
 * the same property name. The constructor subscribes to that event and Dispose unsubscribes, so
 * the wrapper stays attached to the slope until disposed. Create builds a fresh LateralSlope and
 * wraps it, while ConnectedSeriesPoint is an untyped slot that is only stored and returned here.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    public class VMLateralSlopePoint : VMPropertyReferenceContainer
    {
        #region Construction

        public VMLateralSlopePoint(LateralSlope lateralSlope) : base(lateralSlope)
        {
            // Kept as a typed field so the accessors reach LateralSlope members without casts; the
            // base receives the same object.
            encapsulatedObject = lateralSlope;

            // Forwards the slope's change notifications; this handler is removed again in Dispose.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        #endregion

        #region Properties

        [XGrid.LocalizedCategory("XGrid_LateralSlopeCategory")]
        [XGrid.LocalizedDescription("XGrid_LateralSlopeAngleDescription")]
        [XGrid.LocalizedDisplayName("XGrid_LateralSlopeAngle")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482513)]
        public double Angle
        {
            // No value is stored here, so the grid sees a change only when the slope itself raises
            // PropertyChanged.
            get { return encapsulatedObject.Angle; }
            set { encapsulatedObject.Angle = value; }
        }

        /// <summary>
        /// Hidden from the grid, and any object is accepted without a check.
        /// </summary>
        [Browsable(false)]
        public object ConnectedSeriesPoint
        {
            get { return connectedSeriesPoint; }
            set { connectedSeriesPoint = value; }
        }

        internal LateralSlope EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        [XGrid.LocalizedCategory("XGrid_LateralSlopeCategory")]
        [XGrid.LocalizedDescription("XGrid_LateralSlopeGradientDescription")]
        [XGrid.LocalizedDisplayName("XGrid_LateralSlopeGradient")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("%")]
        [HelpID(528482514)]
        public double Gradient
        {
            get { return encapsulatedObject.Gradient; }
            set { encapsulatedObject.Gradient = value; }
        }

        [XGrid.LocalizedCategory("XGrid_LateralSlopeCategory")]
        [XGrid.LocalizedDescription("XGrid_LateralSlopeSDescription")]
        [XGrid.LocalizedDisplayName("XGrid_LateralSlopeS")]
        [SortOrder(70)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482515)]
        public double S
        {
            get { return encapsulatedObject.S; }
            set { encapsulatedObject.S = value; }
        }

		[XGrid.LocalizedCategory("XGrid_LateralSlopeCategory")]
		[XGrid.LocalizedDescription("XGrid_LateralSlopeShowInformationDescription")]
		[XGrid.LocalizedDisplayName("XGrid_LateralSlopeShowInformation")]
		[SortOrder(10)]
		[HelpID(528482516)]
		public XGrid.VMInformationImage ShowInformation
        {
			// Returns the shared static image, so every point shows the same instance.
			get { return infoImage; }
        }
		#endregion

		#region Methods

		public static VMLateralSlopePoint Create()
        {
            // A new LateralSlope is created with its own default values, and the wrapper owns the
            // subscription to it.
            LateralSlope lateralSlope = new LateralSlope();

            return new VMLateralSlopePoint(lateralSlope);
        }

        public override void Dispose()
        {
            // The field can be null only if construction failed part way, so the guard keeps
            // Dispose from throwing then.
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

        #endregion

        #region Fields

        private LateralSlope encapsulatedObject;
        private object connectedSeriesPoint;

		/// <summary>
		/// Static, so it is built once for the type and shared by every instance.
		/// </summary>
		private static XGrid.VMInformationImage infoImage = new XGrid.VMInformationImage(Properties.Resources.IMG_LateralSlope);

		#endregion
	}
}

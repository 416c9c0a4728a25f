using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using System;
using System.ComponentModel;
using Resources = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// Holds all interesting stuff about the slopes of a connection point.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SlopeConverter))]
    public class VMConnectionPointSlope : VMPropertyReferenceContainer
    {
        #region ctor

        /// <summary>
        /// Construction of an instance of this class
        /// </summary>
        /// <param name="position">The position.</param>
        public VMConnectionPointSlope(Position position) : base(position)
        {
            // The getter-only property can only be assigned here; the same position also serves as
            // the base reference.
            EncapsulatedObject = position;
            EncapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
            // Starts enabled so both slope fields are editable through their
            // DependencyInvokeBinding until a caller turns them off.
            AreParameterEnabled = true;
        }
        #endregion ctor

        #region Properties

        /// <summary>
        /// Bound parameter a3 of the position of road that holds this connection point.
        /// </summary>
        [LocalizedDescription("XGrid_SlopeLateralDescription")]
        [LocalizedDisplayName("XGrid_SlopeLateral")]
        [DependencyInvokeBinding(nameof(AreParameterEnabled), true)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [SortOrder(30)]
        [HelpID(528482815)]
        public double LateralSlope
        {
            get
            {
                return EncapsulatedObject.LateralSlope;
            }
            set
            {
                // Writes straight into the position; the grid refresh arrives through the
                // forwarded PropertyChanged.
                EncapsulatedObject.LateralSlope = value;
            }
        }


        /// <summary>
        /// Bound parameter in a3 of the position of road that holds this connection point.
        /// </summary>
        [LocalizedDescription("XGrid_SlopeHeightDescription")]
        [LocalizedDisplayName("XGrid_SlopeHeight")]
        [DependencyInvokeBinding(nameof(AreParameterEnabled), true)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [SortOrder(20)]
        [HelpID(528482816)]
        public double HeightSlope
        {
            get
            {
                return EncapsulatedObject.HeightSlope;
            }
            set
            {
                EncapsulatedObject.HeightSlope = value;
            }
        }


        /// <summary>
        /// Gets a flag if the parameter originate from a height of lateral pair points of the position.
        /// </summary>
        [Browsable(false)]
        public bool AreParameterEnabled { get; set; }


        /// <summary>
        /// The encapsulated position
        /// </summary>
        private Position EncapsulatedObject { get; }

        #endregion

        #region Event methods

        /// <summary>
        /// Forwards it to outer world
        /// </summary>
        /// <param name="sender">not important</param>
        /// <param name="e">event args, especially the property.</param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names are forwarded unchanged, so LateralSlope and HeightSlope refresh only because
            // the position raises events under the same names.
            FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion Event methods

        #region IXGridObject

        /// <inheritdoc />
        public override void Dispose()
        {
            if (EncapsulatedObject != null)
            {
                // Unsubscribing stops the position from keeping this wrapper alive after disposal.
                EncapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }
        #endregion
    }
}

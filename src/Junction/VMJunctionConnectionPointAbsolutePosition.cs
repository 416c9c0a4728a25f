/*
 * Adapts a JunctionPosition to VMPosition. X, Y, Z and AngleZ read and write the model directly.
 * The hidden AngleX and AngleY go through Position, which returns the same model. Model property
 * changes are re-raised under the same name until Dispose removes the subscription.
 */
using System;
using System.ComponentModel;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.Visualization;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    /// <summary>
    /// Class representing a view model of a JunctionPosition.
    /// </summary>
    [Serializable]
    public class VMJunctionConnectionPointAbsolutePosition : VMPosition
    {
        #region Fields

        private JunctionPosition encapsulatedObject;

        #endregion
        #region Constructors

        public VMJunctionConnectionPointAbsolutePosition(JunctionPosition position) : base(position)
        {
            encapsulatedObject = position;

            encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Hidden from the grid and routed through Position, which is this same model object.
        /// </summary>
        [LocalizedDisplayName("XGrid_PositionAngleX")]
        [LocalizedDescription("XGrid_PositionAngleXDescription")]
        [Unit("°")]
        [StringFormat("{0:0.##}")]
        [SortOrder(5)]
        [Browsable(false)]
        public override double AngleX
        {
            get
            {
                return Position.AngleX;
            }
            set
            {
                Position.AngleX = value;
            }
        }

        [LocalizedDisplayName("XGrid_PositionAngleY")]
        [LocalizedDescription("XGrid_PositionAngleYDescription")]
        [Unit("°")]
        [StringFormat("{0:0.##}")]
        [SortOrder(10)]
        [Browsable(false)]
        public double AngleY
        {
            get
            {
                return Position.AngleY;
            }
            set
            {
                Position.AngleY = value;
            }
        }

        /// <summary>
        /// Read and written directly on the model. DrawAngleZ is derived from this value.
        /// </summary>
        public override double AngleZ
        {
            get
            {
                return encapsulatedObject.AngleZ;
            }
            set
            {
                encapsulatedObject.AngleZ = value;
            }
        }

        /// <summary>
        /// Mirrors the stored angle around 180 degrees; for example, an AngleZ of 30 gives 150.
        /// </summary>
        public override double DrawAngleZ
        {
            get
            {
                return (180 - encapsulatedObject.AngleZ);
            }
        }

        /// <summary>
        /// Returns the model itself, so base members and the AngleX and AngleY accessors act on the
        /// same instance.
        /// </summary>
        internal override Position Position
        {
            get
            {
                return encapsulatedObject;
            }
        }

        public override double X
        {
            get
            {
                return encapsulatedObject.X;
            }
            set
            {
                encapsulatedObject.X = value;
            }
        }

        public override double Y
        {
            get
            {
                return encapsulatedObject.Y;
            }
            set
            {
                encapsulatedObject.Y = value;
            }
        }

        public override double Z
        {
            get
            {
                return encapsulatedObject.Z;
            }
            set
            {
                encapsulatedObject.Z = value;
            }
        }

        #endregion

        /// <summary>
        /// Detaches from the model so it no longer references this wrapper through its event.
        /// </summary>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        /// <summary>
        /// Re-raises the model's property name unchanged. VMJunctionConnectionPoint then re-raises
        /// it with a "Position." prefix.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }
    }

}

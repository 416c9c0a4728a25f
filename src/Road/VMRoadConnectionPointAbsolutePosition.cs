/*
 * Adapts a scenario-data Position for a road connection point so X, Y, Z and AngleZ are shown but
 * cannot be edited, because their setters do nothing. AngleX still writes through to the position.
 * X and Y come from the position's ReadOnlyX and ReadOnlyY members, and DrawAngleZ mirrors AngleZ
 * for the 3-D view. Every property change of the wrapped position is re-raised under the same name
 * until Dispose detaches the handler.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    public class VMRoadConnectionPointAbsolutePosition: VMPosition
    {
        #region fields

        ScenarioManagement.ScenarioAccess.Data.Road.Position encapsulatedObject;

        #endregion

        #region constructor

        /// <summary>
        /// An instance of the VMPosition class.
        /// </summary>
        /// <param name="position">a Position from CoreLibrary.</param>
        public VMRoadConnectionPointAbsolutePosition(ScenarioManagement.ScenarioAccess.Data.Road.Position position) : base(position)
        {
            encapsulatedObject = position;

            // Subscription lasts until Dispose; it is what lets the grid refresh when the
            // underlying position moves.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        #endregion

        #region properties

        [Browsable(false)]
        public override double AngleX
        {
            get { return encapsulatedObject.AngleX; }
            // The only angle writable here: the value goes straight into the wrapped position,
            // although Browsable(false) hides it from the grid.
            set { encapsulatedObject.AngleX = value; }
        }

        [Browsable(false)]
        public override double AngleZ
        {
            get { return encapsulatedObject.AngleZ; }
            // An empty setter satisfies the override, so assignments from bound UI are silently
            // dropped and the position stays unchanged.
            set { /* read-only */ }
        }

        /// <summary>
        /// Gets the rotation around the z-axis in 3-D Space, in the QuaraRia 3-D TrafficScene view.
        /// </summary>
        public override double DrawAngleZ
        {
            get
            {
                // Mirrors the stored angle with no wrapping into a range; for example, an AngleZ
                // of 30 yields 150 and an AngleZ of 200 yields -20.
                return 180 - encapsulatedObject.AngleZ;
            }
        }

        internal override ScenarioManagement.ScenarioAccess.Data.Road.Position Position
        {
            get { return encapsulatedObject; }
        }

        [ReadOnly(true)]
        public override double X
        {
            // Reads ReadOnlyX rather than an X member of the position, and Y below does the same
            // with ReadOnlyY.
            get { return encapsulatedObject.ReadOnlyX; }
            set { /* read-only */ }
        }

        [ReadOnly(true)]
        public override double Y
        {
            get { return encapsulatedObject.ReadOnlyY; }
            set { /* read-only */ }
        }

        [ReadOnly(true)]
        public override double Z
        {
            get { return encapsulatedObject.Z; }
            set { /* read-only */ }
        }

        #endregion

        #region methods

        public override void Dispose()
        {
            // Guarded so Dispose does not dereference a null position.
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names are passed through as the scenario Position reports them, so a listener sees
            // those names even where this class has no property of that name.
            FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion
    }
}

/*
 * Wraps a TrajectoryObject as a shape view model of type Trajectory, exposing its validity, its
 * violation flags and a Consistency entry shown nested and collapsed in the property grid. The
 * constructor subscribes to the wrapped object's PropertyChanged and forwards each property name
 * unchanged, so bindings on this view model refresh, and Dispose detaches that handler before the
 * base cleanup runs.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.Visualization;
using PropertyGrid = torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    public class VMTrajectoryShapeObject : VMShapeObject
    {
        #region fields

        private TrajectoryObject encapsulatedObject;

        #endregion fields

        #region proeprties

        [Browsable(false)]
        internal override ShapeTypes Type
        {
            get
            {
                return ShapeTypes.Trajectory;
            }
        }        

        [Browsable(false)]
        public bool IsValid
        {
            get => encapsulatedObject.IsValid;
        }

        [Browsable(false)]
        public torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.TrajectoryViolationTypes Violation
        {
            get => encapsulatedObject.Violation;
        }

        [XGrid.LocalizedDescription("XGrid_Trajectory_ConsistencyDescription")]
        [XGrid.LocalizedDisplayName("XGrid_Trajectory_Consistency")]
        [PropertyGrid.SortOrder(40)]
        [PropertyGrid.ExpandableStyle(PropertyGrid.ExpandableStyle.NestedCollapsed)]
        [HelpID(528482742)]
        public VMTrajectoryConsistency Consistency
        {
            get 
            {
                // A new snapshot is built on every read, because VMTrajectoryConsistency copies
                // the flags once and does not update itself afterwards.
                return new VMTrajectoryConsistency(encapsulatedObject.Violation);
            }
        }

        #endregion proeprties

        #region constructor

        public VMTrajectoryShapeObject(TrajectoryObject shapeObject)
            : base(shapeObject)
        {
            // The field keeps the TrajectoryObject type so that IsValid and Violation can be read
            // without a cast.
            this.encapsulatedObject = shapeObject;

            // This subscription lets the wrapped object reach this view model until Dispose
            // removes the handler.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        #endregion constructor

        public override void Dispose()
        {
            if (encapsulatedObject != null) encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged; 
            base.Dispose();
        }

        #region event handler

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name is passed through as is, so a change to Violation is announced under that
            // same name.
            FirePropertyChangedEvent(e.PropertyName);
        }
       
        #endregion event handler
    }
}

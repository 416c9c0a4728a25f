/*
 * Relays requests from view-manager code to the GUI. Derived managers call the protected Fire
 * methods, and whoever subscribed to the matching event opens a road, junction or road network
 * view, shows a property reference or refreshes the interface. Public OpenRoad and OpenJunction
 * let outside callers raise the same events. Every event is raised through a null-conditional
 * call, so raising one with no subscriber does nothing.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using System;
using System.Collections.Generic;
using System.Windows;

namespace torneTec.QuaraRia.RoadGenerator.GUI
{
    [Serializable]
    public abstract class BaseViewManager : DependencyObject, IDisposable
    {
        private bool isLongRunOperationActive;

        public delegate void OpenRoadViewEventArgs(VMRoad road, List<VMRoadShape> selectedShapes = null);

        public delegate void OpenJunctionViewEventArgs(VMJunction junction, List<VMJunctionShape> selectedShapes = null);

        public delegate void OpenRoadNetworkViewEventArgs(VMRoadNetwork roadNetwork);

        /// <summary>
        /// Event fields are excluded from serialization, so handlers attached at runtime are not
        /// written out along with the manager.
        /// </summary>
        [field: NonSerialized]
        public event OpenRoadViewEventArgs OpenRoadView;
        [field: NonSerialized]
        public event OpenJunctionViewEventArgs OpenJunctionView;
        [field: NonSerialized]
        public event OpenRoadNetworkViewEventArgs OpenRoadNetworkView;
        [field: NonSerialized]
        public event EventHandler<RoadNetworkShowPropertyReferenceEventArgs> ShowPropertyReference;

        [field: NonSerialized]
        public event EventHandler UserInterfaceUpdate;

        /// <summary>
        /// Indicated if long run operation (such as a quararia action) is currently active.
        /// Until it finishes we do not want to perform any operations (mostly for undo/redo).
        /// </summary>
        public bool IsLongRunOperationActive
        {
            get
            {
                return isLongRunOperationActive;
            }
            // A plain flag with no change notification or locking; readers see whatever value was
            // last assigned.
            set
            {
                isLongRunOperationActive = value;
            }
        }

        protected void FireOpenJunctionEvent(VMJunction junction, List<VMJunctionShape> selectedShapes = null)
        {
            OpenJunctionView?.Invoke(junction, selectedShapes);
        }

        protected void FireOpenRoadEvent(VMRoad road, List<VMRoadShape> selectedShapes = null)
        {
            OpenRoadView?.Invoke(road, selectedShapes);
        }

        protected void FireOpenRoadNetworkEvent(VMRoadNetwork roadNetwork)
        {
            OpenRoadNetworkView?.Invoke(roadNetwork);
        }
        /// <summary>
        /// Both arguments are wrapped into new event args, with this manager as the sender.
        /// </summary>
        protected void FireShowPropertyReference(VMBase viewModel, VMRoadNetworkElement owner)
        {
            ShowPropertyReference?.Invoke(this, new RoadNetworkShowPropertyReferenceEventArgs(viewModel, owner));
        }

        /// <summary>
        /// Passes the caller's sender through unchanged instead of this manager, so handlers see
        /// the original source.
        /// </summary>
        protected void FireUserInterfaceUpdate(object sender, EventArgs e)
        {
            UserInterfaceUpdate?.Invoke(sender, e);
        }

        public void OpenJunction(VMJunction junction, List<VMJunctionShape> selectedShapes = null)
        {
            FireOpenJunctionEvent(junction, selectedShapes);
        }

        public void OpenRoad(VMRoad road, List<VMRoadShape> selectedShapes = null)
        {
            FireOpenRoadEvent(road, selectedShapes);
        }

        /// <summary>
        /// Each derived manager supplies its own cleanup.
        /// </summary>
        public  abstract void Dispose();
    }
}

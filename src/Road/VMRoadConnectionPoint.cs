/*
 * Wraps a road connection point from the scenario data as a view model. It exposes the point's
 * absolute position through a VMRoadConnectionPointAbsolutePosition and tracks which of the owning
 * road's lane-section view models matches the point's current lane section. That match is
 * recomputed at construction, when the wrapped point reports "CurrentLaneSection", and when the
 * road's lane-section collection changes. Dispose detaches from that collection before the base
 * disposal, so the road must still be reachable through Owner then.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// View Model of the connection points that are located on a Road.
    /// </summary>
    [Serializable]
    public class VMRoadConnectionPoint : VMConnectionPoint
    {
        #region fields

        private IConnectionPoint encapsulatedObject;
        private VMRoadLaneSection laneSection;

        #endregion

        #region constructor

        /// <summary>
        /// An instance of the VMRoadConnectionPoint class.
        /// </summary>
        public VMRoadConnectionPoint(IConnectionPoint connectionPoint, VMRoad owner) : base(connectionPoint, owner)
        {
            encapsulatedObject = connectionPoint;

            // The extended absolute position is expected to be a scenario-data Position, because
            // the cast with as yields null for any other type.
            Position = new VMRoadConnectionPointAbsolutePosition(encapsulatedObject.AbsolutePositionExtended as ScenarioManagement.ScenarioAccess.Data.Road.Position);
            // Reads road, which is Owner cast to VMRoad, so it depends on the base constructor
            // having already stored the owner passed in.
            UpdateLaneSection();

            // Keeps LaneSection in step when sections are added, removed or replaced on the road;
            // Dispose removes this handler again.
            road.LaneSectionHandler.LaneSections.CollectionChanged += LaneSectionsOnCollectionChanged;

            Slope.AreParameterEnabled = false;
        }

        #endregion

        #region properties

        /// <summary>
        /// Yields null if Owner is not a VMRoad; UpdateLaneSection and Dispose dereference it
        /// directly.
        /// </summary>
        private VMRoad road
        {
            get { return Owner as VMRoad; }
        }

        /// <summary>
        /// Gets the encapsulated object.
        /// </summary>
        internal override IConnectionPoint EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        /// <summary>
        /// Gets a value indicating whether the encapsulated ConnectionPoint is connected to any other element.
        /// </summary>
        public override bool IsConnected
        {
            get { return encapsulatedObject.IsConnected; }
        }

        /// <summary>
        /// Gets the LaneSection that is active at this ConnectionPoint.
        /// </summary>
        [Browsable(false)]
        public VMRoadLaneSection LaneSection
        {
            get { return laneSection; }

            // Raises "LaneSection" only when the reference really changes, so re-matching the same
            // section stays silent.
            private set
            {
                if (value != laneSection)
                {
                    laneSection = value;

                    FirePropertyChangedEvent("LaneSection");
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Every property name from an IConnectionPoint sender is re-raised unchanged, and a
        /// "CurrentLaneSection" change additionally re-runs the lane-section match.
        /// </summary>
        internal override void ConnectionPoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.ConnectionPoint_PropertyChanged(sender, e);

            if (sender is IConnectionPoint)
            {
                FirePropertyChangedEvent(e.PropertyName);
            }

            if (e.PropertyName == "CurrentLaneSection")
            {
                UpdateLaneSection();
            }
        }

        private void LaneSectionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateLaneSection();
        }

        /// <summary>
        /// Compares each section's encapsulated object with the point's current lane section by
        /// reference; if several match, the last one wins, and if none matches, LaneSection keeps
        /// its previous value instead of being cleared.
        /// </summary>
        private void UpdateLaneSection()
        {
            foreach (var section in road.LaneSectionHandler.LaneSections)
            {
                if (section.EncapsulatedObject == EncapsulatedObject.CurrentLaneSection)
                {
                    LaneSection = section;
                }
            }
        }

        /// <summary>
        /// Frees managed and unmanaged resources of VMRoadConnectionPoint, releases the wrapped IConnectionPoint.
        /// </summary>
        public override void Dispose()
        {
            // Detaches first so a collection change during teardown cannot re-assign LaneSection;
            // setting it to null then raises one final "LaneSection" change if a section was set.
            road.LaneSectionHandler.LaneSections.CollectionChanged -= LaneSectionsOnCollectionChanged;
            LaneSection = null;

            base.Dispose();
        }

        #endregion
    }
}

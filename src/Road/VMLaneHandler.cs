/*
 * Wraps a LanesHandler in a view model that keeps an observable list of VMLane objects in step
 * with it. The constructor builds one VMLane per lane and subscribes to each one, so a property
 * change on any lane is raised again by this handler under the same property name. Insert and
 * RemoveAt change the wrapped handler first and touch the observable list only when that succeeds.
 * Lanes are matched by their LaneIndex, not by their position in the list.
 */
using System;
using System.Collections.Generic;
using torneTec.QuaraRia.RoadGenerator.Data;
using System.Collections.ObjectModel;
using VMData = torneTec.QuaraRia.RoadGenerator.GUI.VMData;
using Data = torneTec.QuaraRia.RoadGenerator.Data;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    public class VMLaneHandler : VMBase
    {
        #region Fields (2)

            LanesHandler m_encapsulatedObject;
            ObservableCollection<VMLane> m_lanes;

        #endregion Fields 
    
        #region Constructors (1)

            public VMLaneHandler(LanesHandler lanesHandler)
            {
                m_encapsulatedObject = lanesHandler;
                m_lanes = new ObservableCollection<VMLane>();
                foreach (Lane lane in lanesHandler)
                {
                    VMLane vmLane;
                    vmLane = new VMLane(lane);
                    vmLane.PropertyChanged += new PropertyChangedEventHandler(Lane_PropertyChanged);
                    m_lanes.Add(vmLane);
                }
            }

        #endregion Constructors 


        #region Properties (1)

            public ObservableCollection<VMLane> Lanes
            {
                get { return m_lanes; }
            }

        #endregion Properties 

        #region Methods (4)

            /// <summary>
            /// Searches the list linearly for the first view model whose LaneIndex equals the key
            /// and returns null when none matches, so a lane's key and its position in Lanes can
            /// differ.
            /// </summary>
            private VMLane GetLane(int index)
            {
                foreach (VMLane lane in Lanes)
                {
                    if (lane.LaneIndex == index)
                        return lane;
                }
                return null;
            }

            public bool Insert(int index, VMLane lane)
            {
                bool success = false;
                // An existing key takes the replace path, which reports success without checking
                // the result of Replace. The old view model is found by LaneIndex and removed, and
                // the new one is added at the end, so Lanes keeps insertion order rather than
                // index order.
                if (m_encapsulatedObject.ContainsKey(index))
                {
                    // replace element
                    m_encapsulatedObject.Replace(index, lane.EncapsulatedObject);
                    this.Lanes.Remove(GetLane(index));
                    lane.PropertyChanged += new PropertyChangedEventHandler(Lane_PropertyChanged);
                    this.Lanes.Add(lane);
                    success = true;
                }
                else
                {
                    // For a new key the wrapped handler decides. When its Insert returns false,
                    // the lane is neither subscribed nor added, and the method returns false.
                    if (m_encapsulatedObject.Insert(index, lane.EncapsulatedObject))
                    {
                        lane.PropertyChanged += new PropertyChangedEventHandler(Lane_PropertyChanged);
                        this.Lanes.Add(lane);
                        success = true;
                    }
                }
                return success;
            }



            private void Lane_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                FirePropertyChangedEvent(e.PropertyName);
            }

            /// <summary>
            /// The index is a lane key, not a list position. The method returns false when no view
            /// model has that key or when the wrapped Remove returns null, and in both cases Lanes
            /// is left untouched.
            /// </summary>
            public bool RemoveAt(int index)
            {
                bool success = false;
                VMLane removeLane = GetLane(index);
                if (removeLane != null)
                {
                    if (m_encapsulatedObject.Remove(index) != null)
                    {
                        this.Lanes.Remove(removeLane);
                        success = true;
                    }
                }
                return success;
            }

        #endregion Methods 

    }
}

using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// This element contains the necessary information about a road/route in a route.
    /// </summary>
    [Serializable]
    public class VMRouteElement : VMBase
    {
        #region Member variables

        /// <summary>
        /// The driving direction.
        /// </summary>
        private DrivingDirectionTypes direction;

        /// <summary>
        /// The index of the route element.
        /// </summary>
        private int index;

        /// <summary>
        /// The start point of the road.
        /// </summary>
        private VMRoadConnectionPoint startPoint;

        /// <summary>
        /// The end point of the road.
        /// </summary>
        private VMRoadConnectionPoint endPoint;

        /// <summary>
        /// The owner of the connection point.
        /// </summary>
        private VMRoad owner;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="VMRouteElement"/>.
        /// </summary>
        /// <param name="index"> The index of the route element. </param>
        /// <param name="point"> The point of the road which defines the <see cref="Direction"/>. </param>
        public VMRouteElement(int index, VMRoadConnectionPoint point)
        {
            // The given point is the one through which the route enters the road. Whether it is
            // the road's start or end decides both EndPoint and Direction.
            this.index = index;
            this.startPoint = point;

            // If the point's owner is not a VMRoad, no handler is attached, EndPoint stays null
            // and Direction keeps its default value. Length and Name dereference Owner, so they
            // need a non-null owner.
            owner = startPoint.Owner as VMRoad;

            if (owner != null)
            {
                // Forwarding the road's change events lets anything bound to this element refresh.
                // Dispose detaches the handler again.
                owner.PropertyChanged += Road_PropertyChanged;

                // This assumes ConnectionPoints[0] is the road's start and [1] its end. Entering
                // at the start means travelling along the road; entering at the end means
                // travelling against it.
                if (startPoint.IsRoadStart)
                {
                    endPoint = owner.ConnectionPoints[1] as VMRoadConnectionPoint;
                    direction = DrivingDirectionTypes.ROAD;
                }
                else
                {
                    endPoint = owner.ConnectionPoints[0] as VMRoadConnectionPoint;
                    direction = DrivingDirectionTypes.OPPOSITE;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Determines the direction of the road. Be aware, it is <b>not</b> the driving direction of the road.
        /// To retrieve that, use <see cref="VMPosition.DrivingDirection"/>.
        /// </summary>
        public DrivingDirectionTypes Direction
        {
            get
            {
                return direction;
            }
        }

        /// <summary>
        /// The end point of the road
        /// </summary>
        public VMRoadConnectionPoint EndPoint
        {
            get
            {
                return endPoint;
            }
        }

        /// <summary>
        /// The index of the route element.
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
        }

        /// <summary>
        /// The length of the road.
        /// </summary>
        public double Length
        {
            get
            {
                return Owner.Length;
            }
        }

        /// <summary>
        /// The mame of the road.
        /// </summary>
        public string Name
        {
            get
            {
                return Owner.Name;
            }
        }

        /// <summary>
        /// The start point of the road.
        /// </summary>
        public VMRoadConnectionPoint StartPoint
        {
            get
            {
                return startPoint;
            }
        }

        /// <summary>
        /// The owner of the road.
        /// </summary>
        public VMRoad Owner
        {
            get
            {
                return owner;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Disposes the instance.
        /// </summary>
        public override void Dispose()
        {
            this.endPoint = null;
            this.startPoint = null;
            if (owner != null)
            {
                // The handler is detached before the reference is cleared; once owner is null it
                // can no longer be removed.
                owner.PropertyChanged -= Road_PropertyChanged;
                owner = null;
            }
        }

        #endregion

        #region NotificationMethods

        /// <summary>
        /// Handles the <see cref="VMBase.PropertyChanged"/> events of the owner.
        /// </summary>
        /// <param name="sender"> The sender of the event. </param>
        /// <param name="e"> The event call back arguments. </param>
        private void Road_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The road's property name is forwarded unchanged, so a change of the road's Length or
            // Name surfaces under the same name here.
            this.FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion
    }
}

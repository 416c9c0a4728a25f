/*
 * Wraps a data-model lane link for the property grid and for drawing. Its read-only grid
 * properties derive road names, lane indices and the signal group from the link's start and target
 * lanes. The constructor subscribes to change events on the link and on the start lane's V2X
 * properties, relays them as this object's own property changes, fills PathPoints from a junction
 * shape and sets the initial brush. Selection and Type decide the brush through
 * ResetLaneLinkColor. Dispose detaches both handlers by reading the same lane chain again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Class represents a lane link
    /// </summary>
    public class VMLaneLink : VMBase
    {
        #region Fields

        /// <summary>
        /// Backing field for ShapeColor; assign it only through the property so change notification
        /// fires.
        /// </summary>
        private Brush shapeColor;
        /// <summary>
        /// Backing field for IsSelected; its setter recolours the link.
        /// </summary>
        private bool isSelected;
        #endregion

        #region Properties

        /// <summary>
        /// Set once by the constructor and read-only in the grid; ResetLaneLinkColor uses it to
        /// choose between Crimson and CornflowerBlue.
        /// </summary>
        [LocalizedCategory("XGrid_LaneLinkCategory")]
        [LocalizedDisplayName("XGrid_LaneLinkType")]
        [LocalizedDescription("XGrid_LaneLinkTypeDescription")]
        [SortOrder(130)]
        [HelpIDAttribute(503316516)]
        [ReadOnly(true)]
        public LaneLinkType Type { get; set; }

        /// <summary>
        /// Gets or sets the encapsulated lane link in the data model.
        /// </summary>
        /// <value>
        /// The encapsulated lane link in the data model.
        /// </value>
        [Browsable(false)]
        public ILaneLink EncapsulatedLaneLink { get; set; }

        /// <summary>
        /// A new wrapper is built on every read, so nothing is cached between grid refreshes.
        /// </summary>
        [LocalizedCategory("XGrid_V2XCategory")]
        [LocalizedDisplayName("XGrid_LaneLinkAllowedManeuver")]
        [LocalizedDescription("XGrid_LaneLinkAllowedManeuverDescription")]
        [HelpIDAttribute(503316517)]
        public VMAllowedManeuver AllowedManeuver => new VMAllowedManeuver(EncapsulatedLaneLink);

        /// <summary>
        /// Climbs two Owner levels up from the target lane and casts the result to INamedElement;
        /// the cast throws InvalidCastException if that object does not implement it.
        /// </summary>
        [LocalizedCategory("XGrid_LaneLinkCategory")]
        [LocalizedDisplayName("XGrid_LaneLinkTargetRoad")]
        [LocalizedDescription("XGrid_LaneLinkTargetRoadDescription")]
        [SortOrder(100)]
        [HelpIDAttribute(503316518)]
        public string TargetRoad => ((INamedElement)EncapsulatedLaneLink.TargetLane.Owner.Owner).Name;

        [LocalizedCategory("XGrid_LaneLinkCategory")]
        [LocalizedDisplayName("XGrid_LaneLinkTargetLaneIndex")]
        [LocalizedDescription("XGrid_LaneLinkTargetLaneIndexDescription")]
        [SortOrder(90)]
        [HelpIDAttribute(503316519)]
        public string TargetLaneIndex => EncapsulatedLaneLink.TargetLane.LaneIndex.ToString();

        /// <summary>
        /// Same two-level Owner walk as TargetRoad, but starting from the start lane.
        /// </summary>
        [LocalizedCategory("XGrid_LaneLinkCategory")]
        [LocalizedDisplayName("XGrid_LaneLinkStartRoad")]
        [LocalizedDescription("XGrid_LaneLinkStartRoadDescription")]
        [SortOrder(120)]
        [HelpIDAttribute(503316520)]
        public string StartRoad => ((INamedElement)EncapsulatedLaneLink.StartLane.Owner.Owner).Name;

        [LocalizedCategory("XGrid_LaneLinkCategory")]
        [LocalizedDisplayName("XGrid_LaneLinkStartLaneIndex")]
        [LocalizedDescription("XGrid_LaneLinkStartLaneIndexDescription")]
        [SortOrder(110)]
        [HelpIDAttribute(503316521)]
        public string StartLaneIndex => EncapsulatedLaneLink.StartLane.LaneIndex.ToString();

        /// <summary>
        /// Read live from the start lane's V2X properties; StartLaneOnPropertyChanged raises this
        /// name so the grid refreshes when the value changes.
        /// </summary>
        [LocalizedCategory("XGrid_V2XCategory")]
        [LocalizedDisplayName("XGrid_SignalGroupID")]
        [LocalizedDescription("XGrid_LaneLinkSignalGroupIDDescription")]
        [SortOrder(80)]
        [HelpIDAttribute(503316522)]
        public int SignalGroupID => EncapsulatedLaneLink.StartLane.V2XLaneProperties.SignalGroupID;

        [Browsable(false)]
        public Brush ShapeColor
        {
            get { return shapeColor; }
            set
            {
                // Brushes are compared by reference, so calling ResetLaneLinkColor twice while
                // unselected raises only one change event for CornflowerBlue.
                if (shapeColor != value)
                {
                    shapeColor = value;
                    FirePropertyChangedEvent(nameof(ShapeColor));
                }
            }
        }

        /// <summary>
        /// Holds the inner path for the PathGeometry.
        /// </summary>
        public IList<System.Windows.Point> PathPoints = new List<System.Windows.Point>();

        /// <summary>
        /// Determines if the Lane Link is selected
        /// </summary>
        [Browsable(false)]
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Only a real change of selection triggers recolouring and the resulting
                // notification.
                if (value != isSelected)
                {
                    isSelected = value;
                    ResetLaneLinkColor();
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a lane link
        /// </summary>
        /// <param name="encapsulatedLaneLink">EncapsulatedLaneLink</param>
        /// <param name="shape">Lane link shape</param>
        /// <param name="laneLinkType">Lane link type</param>
        public VMLaneLink(ILaneLink encapsulatedLaneLink, JunctionShape shape, LaneLinkType laneLinkType)
        {
            EncapsulatedLaneLink = encapsulatedLaneLink;
            // Every property change on the link is relayed under the same name; Dispose must
            // remove this handler.
            EncapsulatedLaneLink.PropertyChanged += EncapsulatedLaneLinkOnPropertyChanged;
            // Subscribes to the start lane's V2X properties so SignalGroupID changes reach the
            // grid.
            EncapsulatedLaneLink.StartLane.V2XLaneProperties.PropertyChanged += StartLaneOnPropertyChanged;
            Type = laneLinkType;

            // Appends to PathPoints, which is still empty here because this is the only call.
            SetShapePath(shape);

            // IsSelected is still false, so the initial colour depends only on Type.
            ResetLaneLinkColor();
        }

        private void StartLaneOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the SignalGroupID name is forwarded; other V2X property changes are ignored.
            if (e.PropertyName == nameof(SignalGroupID))
            {
                FirePropertyChangedEvent(nameof(SignalGroupID));
            }
        }

        /// <summary>
        /// Resets lane link color to predefined status colors
        /// </summary>
        public void ResetLaneLinkColor()
        {
            // Selection overrides type: a selected bidirectional link is drawn OrangeRed, not
            // Crimson.
            if (IsSelected)
            {
                ShapeColor = Brushes.OrangeRed;
                return;
            }

            if (Type == LaneLinkType.Bidirectional)
            {
                ShapeColor = Brushes.Crimson;
                return;
            }
            ShapeColor = Brushes.CornflowerBlue;
        }

        private void EncapsulatedLaneLinkOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Forwards the name unchanged, even when this class has no property of that name.
            FirePropertyChangedEvent(e.PropertyName);
        }

        private void SetShapePath(JunctionShape shape)
        {
            // Points are added node by node, each node's absolute position followed by its course
            // points; for example, two nodes with three course points each give eight points.
            foreach (INode node in shape.Nodes)
            {
                PathPoints.Add(new System.Windows.Point(node.AbsolutePosition.X, node.AbsolutePosition.Y));

                foreach (var position in node.ReadonlyAbsoluteCourse)
                {
                    PathPoints.Add(new System.Windows.Point(position.ReadOnlyX, position.ReadOnlyY));
                }
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Deletes Lane Link from project
        /// </summary>
        /// <returns>Returns true if object is successfully deleted, otherwise false</returns>
        public bool RemoveLaneLink()
        {
            // Tries the start lane's successor links first and falls back to its predecessor links
            // only if that removal returns false.
            if (EncapsulatedLaneLink.StartLane.RemoveSuccessorLaneLink(EncapsulatedLaneLink, false))
            {
                return true;
            }
            if (EncapsulatedLaneLink.StartLane.RemovePredecessorLaneLink(EncapsulatedLaneLink, false))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines if the lane link connects the passed lanes
        /// </summary>
        /// <param name="startLane">StartLane</param>
        /// <param name="targetLane">TargetLane</param>
        /// <returns>Returns true if lane link connects the passed lanes, otherwise false</returns>
        public bool ConnectsLanes(IBasicLane startLane, IBasicLane targetLane)
        {
            // Direction matters: a link from lane A to lane B does not match the arguments (B, A).
            return (EncapsulatedLaneLink.StartLane == startLane && EncapsulatedLaneLink.TargetLane == targetLane);
        }
        /// <summary>
        /// Determines if the lanelink connects the two passed VMBasicLanes
        /// </summary>
        /// <param name="startLane">Start lane of the lane link</param>
        /// <param name="targetLane">Target lane of the lane link</param>
        /// <returns>Returns true if lane link connects the passed lanes, otherwise false</returns>
        public bool ConnectsLanes(VMBasicLane startLane, VMBasicLane targetLane)
        {
            // Compares the wrapped data-model lanes, so both view models must be non-null.
            return ConnectsLanes(startLane.EncapsulatedObject, targetLane.EncapsulatedObject);
        }

        #endregion

        /// <summary>
        /// Reads StartLane.V2XLaneProperties again, so it detaches from whichever properties object
        /// the start lane holds at disposal time.
        /// </summary>
        public override void Dispose()
        {
            EncapsulatedLaneLink.PropertyChanged -= EncapsulatedLaneLinkOnPropertyChanged;
            EncapsulatedLaneLink.StartLane.V2XLaneProperties.PropertyChanged -= StartLaneOnPropertyChanged;
        }
    }
}

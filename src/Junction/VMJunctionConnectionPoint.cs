/*
 * Provides the grid view model for a junction connection point. The constructor subscribes to the
 * model and builds the child view models: border, left and right points, lane section, and
 * absolute and relative position. Changes from the lane section and the two positions are
 * re-raised, with a prefix for the positions, together with an object-changed event. Model changes
 * are forwarded under their own names; line, scenery and border type changes are also raised under
 * "Border." names. A CounterPart change recomputes the read-only state. Static Serialize and
 * Deserialize round-trip the model through an XML data contract serializer obtained from
 * FactoryManager.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    /// <summary>
    /// Class representing a view model of a ConnectionPoint.
    /// </summary>    
    [Serializable]
    public class VMJunctionConnectionPoint : VMConnectionPoint
    {
        #region Fields

        /// <summary>
        /// The model instance. It is also returned through EncapsulatedObject, which
        /// VMJunctionBorder reads in its constructor.
        /// </summary>
        private JunctionConnectionPoint encapsulatedObject;

        #endregion

        #region Properties
        /// <summary>
        /// A new serializer is requested from the factory on every access.
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
                    => FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create();

        #region Border

        [Browsable(false)]
        public VMJunctionBorder Border { get; }

        #endregion

        internal override IConnectionPoint EncapsulatedObject
        {
            get
            {
                return encapsulatedObject;
            }
        }

        public override bool IsConnected
        {
            get
            {
                return encapsulatedObject.IsConnected;
            }
        }

        #region Lane Section

        [LocalizedDisplayName("XGrid_JunctionConnectionPointLaneSection")]
        [LocalizedDescription("XGrid_JunctionConnectionPointLaneSectionDescription")]
        [LocalizedCategory("XGrid_ConnectionPointCategory")]
        [SortOrder(80)]
        [HelpID(528482532)]
        [DependencyInvokeBinding(nameof(IsReadOnly), false)]
        [TableCellDefaultWidth(0)]
        [ToolTip(nameof(VMConnectionPoint.DynamicToolTipForReadOnlyProperties))]
        public VMJunctionLaneSection LaneSection { get; }

        /// <summary>
        /// Builds a fresh collection on every read, holding only LaneSection. Adding to or removing
        /// from the returned collection does not affect this view model.
        /// </summary>
        [Browsable(false)]
        public ObservableCollection<VMJunctionLaneSection> LaneSections
        {
            get
            {
                ObservableCollection<VMJunctionLaneSection> toReturn = new ObservableCollection<VMJunctionLaneSection>();
                toReturn.Add(LaneSection);
                return toReturn;
            }
        }

        #endregion

        #region Left/Right Point

        [Browsable(false)]
        public VMJunctionPosition LeftPoint { get; }

        [Browsable(false)]
        public VMJunctionPosition RightPoint { get; }

        #endregion

        [LocalizedDisplayName("XGrid_ConnectionPointRelativePosition")]
        [LocalizedDescription("XGrid_ConnectionPointRelativePositionDescription")]
        [LocalizedCategory("XGrid_ConnectionPointCategory")]
        [SortOrder(90)]
        [HelpID(528482533)]
        public VMJunctionConnectionPointRelativePosition RelativePosition { get; }

        /// <summary>
        /// Reads and writes the model's relative position directly, without going through the
        /// RelativePosition wrapper.
        /// </summary>
        [Browsable(false)]
        public double Phi
        {
            get
            {
                return encapsulatedObject.RelativePosition.Phi;
            }
            set
            {
                encapsulatedObject.RelativePosition.Phi = value;
            }
        }

        /// <summary>
        /// Acts as an action button. The getter always returns false, and any assigned value, true
        /// or false, runs AdaptFromCounterpart on the model.
        /// </summary>
        [LocalizedDisplayName("XGrid_ConnectionAdaptProperties")]
        [LocalizedDescription("XGrid_ConnectionAdaptPropertiesDescription")]
        [LocalizedCategory("XGrid_ConnectionPointCategory")]
        [SortOrder(70)]
        [HelpID(528482829)]
        [DependencyInvokeBinding(nameof(IsReadOnly), false)]
        [ToolTip(nameof(VMConnectionPoint.DynamicToolTipForReadOnlyProperties))]
        [ExtendedActionButton("XGrid_ConnectionAdaptPropertiesButton", typeof(Properties.Resources), ActionButtonType.Apply)]
        public bool Connection
        {
            get
            {
                return false;
            }
            set
            {
                encapsulatedObject.AdaptFromCounterpart();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters here. The model field is set before Border is created, because the
        /// border's constructor reads EncapsulatedObject and subscribes to this object's
        /// PropertyChanged. LaneSection is created before UpdateReadOnlyFlag, which walks its
        /// lanes.
        /// </summary>
        public VMJunctionConnectionPoint(JunctionConnectionPoint junctionConnectionPoint, VMRoadNetworkElement owner) : base(junctionConnectionPoint, owner)
        {
            encapsulatedObject = junctionConnectionPoint;
            encapsulatedObject.PropertyChanged += this.EncapsulatedObject_PropertyChanged;

            Border = new VMJunctionBorder(this);

            LeftPoint = new VMJunctionPosition(encapsulatedObject.LeftPosition as JunctionPosition);
            RightPoint = new VMJunctionPosition(encapsulatedObject.RightPosition as JunctionPosition);

            LaneSection = new VMJunctionLaneSection(encapsulatedObject.LaneSection as LaneSection, VMLineInterpretationTypes.torneTec);
            LaneSection.PropertyChanged += this.LaneSection_PropertyChanged;

            // Assigns the inherited Position with a wrapper around the model's extended absolute
            // position. Its changes are re-raised with a "Position." prefix.
            Position = new VMJunctionConnectionPointAbsolutePosition(encapsulatedObject.AbsolutePositionExtended as JunctionPosition);
            Position.PropertyChanged += this.AbsolutePosition_PropertyChanged;

            RelativePosition = new VMJunctionConnectionPointRelativePosition(encapsulatedObject.RelativePosition as JunctionConnectionPointPosition);
            RelativePosition.PropertyChanged += this.RelativePosition_PropertyChanged;

            // Sets the initial read-only state from the model's connection state.
            UpdateReadOnlyFlag(junctionConnectionPoint);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Deserializes a new model from the stream and wraps it with the given owner.
        /// </summary>
        public static VMJunctionConnectionPoint Deserialize(MemoryStream item, VMRoadNetworkElement owner)
        {
            return new VMJunctionConnectionPoint(SerializeHelper.Deserialize<JunctionConnectionPoint>(item), owner);
        }

        /// <summary>
        /// Serializes the model behind the view model, cast back to JunctionConnectionPoint.
        /// </summary>
        public static MemoryStream Serialize(VMJunctionConnectionPoint item)
        {
            return SerializeHelper.Serialize<JunctionConnectionPoint>(item.EncapsulatedObject as JunctionConnectionPoint);
        }

        /// <summary>
        /// Prefixes the child's property name; for example, "X" is raised as "Position.X".
        /// </summary>
        private void AbsolutePosition_PropertyChanged(object? sender, PropertyChangedEventArgs? e)
        {
            FirePropertyChangedEvent("Position." + e.PropertyName);
            FireObjectChangedEvent();
        }

        /// <summary>
        /// Border is disposed first, so it detaches from this object's PropertyChanged before the
        /// base disposal. Each child that this object subscribed to is unsubscribed before being
        /// disposed.
        /// </summary>
        public override void Dispose()
        {
            if (Border != null)
            {
                Border.Dispose();
            }
            if (LeftPoint != null)
            {
                LeftPoint.Dispose();
            }
            if (RightPoint != null)
            {
                RightPoint.Dispose();
            }
            if (LaneSection != null)
            {
                LaneSection.PropertyChanged -= LaneSection_PropertyChanged;
                LaneSection.Dispose();
            }
            if (Position != null)
            {
                Position.PropertyChanged -= AbsolutePosition_PropertyChanged;
                Position.Dispose();
            }
            if (RelativePosition != null)
            {
                RelativePosition.PropertyChanged -= RelativePosition_PropertyChanged;
                RelativePosition.Dispose();
            }
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        /// <summary>
        /// Forwards each model property name unchanged. For example, a LineType change raises
        /// "LineType" and then "Border.OuterLineType".
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            if (e.PropertyName.Equals(nameof(ConnectionPoint.LineType))) //LineType changed in ConnectionPoint
            {
                FirePropertyChangedEvent("Border." + "OuterLineType");
            }
            if (e.PropertyName.Equals(nameof(ConnectionPoint.SceneryType))) //SceneryType changed in ConnectionPoint
            {
                FirePropertyChangedEvent("Border." + "SceneryType");
            }
            if (e.PropertyName.Equals(nameof(ConnectionPoint.BorderType))) //BorderType changed in ConnectionPoint
            {
                FirePropertyChangedEvent("Border." + "BorderLineType");
            }
            if (e.PropertyName.Equals("CounterPart"))
            {
                // The read-only state is recomputed only when the sender can be queried as an
                // IConnectionPoint.
                if (sender is IConnectionPoint cpSender)
                {
                    UpdateReadOnlyFlag(cpSender);
                }
            }
        }

        /// <summary>
        /// Lane section names are forwarded without a prefix and followed by an object-changed
        /// event.
        /// </summary>
        private void LaneSection_PropertyChanged(object? sender, PropertyChangedEventArgs? e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            FireObjectChangedEvent();
        }

        private void RelativePosition_PropertyChanged(object? sender, PropertyChangedEventArgs? e)
        {
            FirePropertyChangedEvent("RelativePosition." + e.PropertyName);
            FireObjectChangedEvent();
        }

        /// <summary>
        /// An unconnected point is always editable. A connected point owned by a Junction is
        /// read-only exactly when that junction's AutomaticAdaption is true. A connected point with
        /// any other owner keeps its current flag.
        /// </summary>
        private void UpdateReadOnlyFlag(IConnectionPoint connectionPoint)
        {
            if (!connectionPoint.IsConnected)
            {
                SetReadOnlyFlag(false);
                return;
            }

            if (connectionPoint.Owner is ScenarioManagement.ScenarioAccess.Data.Road.Junction junction)
            {
                SetReadOnlyFlag(junction.AutomaticAdaption);
            }
        }

        /// <summary>
        /// Applies the same flag to this view model, every lane in LaneSection, and its center
        /// lane.
        /// </summary>
        public void SetReadOnlyFlag(bool flag)
        {
            IsReadOnly = flag;
            foreach (VMJunctionLane lane in LaneSection.Lanes)
            {
                lane.IsReadOnly = flag;
            }
            LaneSection.CenterLane.IsReadOnly = flag;
        }
        /// <summary>
        /// The Connection button gets no items from the base context menu logic. Every other
        /// property falls through to the base.
        /// </summary>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {
            if (propertyName?.Equals(nameof(Connection))==true)
            {
                return;
            }
            base.ModifyContextMenuItems(items, propertyName);
        }

        #endregion
    }
}

using System;
using System.ComponentModel;
using System.Text;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

using DevExpress.XtraEditors.DXErrorProvider;
using Resources = torneTec.QuaraRia.RoadGenerator.GUI.Properties.Resources;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// The base class of all connection points.
    /// </summary>
    [Serializable]
    public abstract class VMConnectionPoint : VMPropertyReferenceContainer, IDXDataErrorInfo
    {
        #region member

        /// <summary>
        /// The encapsulated connection point
        /// </summary>
        private IConnectionPoint encapsulatedObject;

        /// <summary>
        /// The one to whom the connection point belongs.
        /// </summary>
        private VMRoadNetworkElement owner;

        /// <summary>
        /// The position of the connection point.
        /// </summary>
        private VMPosition position;

        /// <summary>
        /// This connection point's counterpart, null if not existing.
        /// </summary>
        private VMConnectionPoint counterPart;

        /// <summary>
        /// Holds all interesting things about the slope of the connection point.
        /// </summary>
        private readonly VMConnectionPointSlope slope;

        #endregion member

        #region ctor

        /// <summary>
        /// Constructor initializing an instance of this class
        /// </summary>
        /// <param name="connectionPoint">the corresponding datacontainer class</param>
        /// <param name="owner">the owning road network element</param>
        public VMConnectionPoint(IConnectionPoint connectionPoint, VMRoadNetworkElement owner) : base(connectionPoint)
        {
            // Owner is set before any counterpart linking, so a counterpart wrapper reached
            // through UpdateCounterPart sees a fully owned point.
            Owner = owner;
            // Registering this wrapper on the data container comes before UpdateCounterPart, so a
            // counterpart wrapped later can find this instance through Wrapper and link back to
            // it.
            connectionPoint.Wrapper = this;

            // Links only if the counterpart already has a VMConnectionPoint wrapper; otherwise
            // that wrapper sets up both links when it is constructed.
            UpdateCounterPart(connectionPoint);
            slope = new VMConnectionPointSlope(connectionPoint.AbsolutePositionExtended as torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Position);
            // Subscribing comes last, so no change event is handled while the wrapper is still
            // half built.
            encapsulatedObject = connectionPoint;
            encapsulatedObject.PropertyChanged += ConnectionPoint_PropertyChanged;
        }

        #endregion ctor

        #region IVMConnectionPoint

        /// <seealso cref="IVMConnectionPoint.Orientation"/>
        [Browsable(false)]
        public int Orientation
        {
            get
            {
                return encapsulatedObject.Orientation;
            }
        }

        /// <summary>
        /// Gets the consistency of the connection point.
        /// </summary>
        [LocalizedCategory("XGrid_ConnectionPointCategory")]
        [LocalizedDescription("XGrid_ConnectionPointConsistencyDescription")]
        [LocalizedDisplayName("XGrid_ConnectionPointConsistency")]
        [HelpID(528482413)]
        public VMConsistency Consistency => new VMConsistency(EncapsulatedObject.Violation);

        /// <seealso cref="IVMConnectionPoint.CounterPart"/>
        [Browsable(false)]
        public VMConnectionPoint CounterPart
        {
            get { return counterPart; }
            internal set { counterPart = value; }
        }

        /// <seealso cref="IVMConnectionPoint.Check"/>
        [Browsable(false)]
        public bool Check
        {
            get { return EncapsulatedObject.IsValid; }
            // The assigned value is ignored; any assignment only triggers CheckConnection, and the
            // result is read back through the getter.
            set { EncapsulatedObject.CheckConnection(); }
        }

        /// <seealso cref="IVMConnectionPoint.IsRoadStart"/>
        [Browsable(false)]
        public bool IsRoadStart
        {
            get
            {
                // False whenever the extended position is not a RoadConnectionPointPosition, not
                // only for points at a road end.
                return (EncapsulatedObject.AbsolutePositionExtended is RoadConnectionPointPosition roadConnectionPointPosition
                    && roadConnectionPointPosition.Location == RoadConnectionPointPositionTypes.Start);
            }
        }

        /// <seealso cref="IVMConnectionPoint.IsValid"/>
        [Browsable(false)]
        public bool IsValid => EncapsulatedObject.IsValid;

        #endregion IVMConnectionPoint

        #region IPropertyReferenceContainer

        /// <seealso cref="VMPropertyReferenceContainer.IsReadOnly"/>
        [Browsable(false)]
        public bool IsReadOnly { get; set; }

        /// <seealso cref="VMPropertyReferenceContainer.DynamicToolTipForReadOnlyProperties"/>
        [Browsable(false)]
        public string DynamicToolTipForReadOnlyProperties
        {
            get
            {
                // Empty when editable, so the grid shows the read-only explanation only while
                // IsReadOnly is set.
                if (IsReadOnly)
                {
                    return Resources.XGrid_ReadOnlyExplanationToolTip;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion IPropertyReferenceContainer

        #region IVMConnectionPoint specific

        /// <summary>
        /// Gets the road network element that contains the connection point.
        /// </summary>
        [Browsable(false)]
        public VMRoadNetworkElement Owner
        {
            get { return owner; }
            set { owner = value; }
        }

        /// <summary>
        /// Gets the position of the connection point.
        /// </summary>
        [LocalizedCategory("XGrid_ConnectionPointCategory")]
        [LocalizedDescription("XGrid_ConnectionPointPositionDescription")]
        [LocalizedDisplayName("XGrid_ConnectionPointPosition")]
        [SortOrder(100)]
        [HelpID(528482414)]
        public VMPosition Position
        {
            get { return position; }
            internal set { position = value; }
        }

        /// <summary>
        /// Gets the encapsulated object.
        /// </summary>
        internal abstract IConnectionPoint EncapsulatedObject { get; }

        /// <summary>
        /// Gets a collection of all available slopes
        /// </summary>
        [LocalizedCategory("XGrid_ConnectionPointCategory")]
        [LocalizedDescription("XGrid_ConnectionPointSlopeDescription")]
        [LocalizedDisplayName("XGrid_ConnectionPointSlope")]
        [SortOrder(85)]
        [HelpID(528482821)]
        [DependencyInvokeBinding("IsReadOnly", false)]
        [ToolTip(nameof(DynamicToolTipForReadOnlyProperties), ToolTipAccessType.AlwaysUseMethodAccess)]
        public VMConnectionPointSlope Slope
        {
            get { return slope; }
        }

        /// <summary>
        /// Gets a flag indicating if the connection point is already connected.
        /// </summary>
        [Browsable(false)]
        public abstract bool IsConnected { get; }

        /// <summary>
        /// Tries to adapt the parameter of internal, undefined object to it's counterpart.
        /// </summary>
        /// <returns>false if non adaption is possible</returns>
        public bool AdaptFromCounterPart()
        {
            // Returns false when no adaption is possible; the caller decides how to react.
            return EncapsulatedObject.AdaptFromCounterpart();
        }

        #endregion IVMConnectionPoint specific

        #region data container events

        /// <summary>
        /// Takes care of changes of properties in the data container object
        /// </summary>
        /// <param name="sender">The data container</param>
        /// <param name="e">Property change args</param>
        internal virtual void ConnectionPoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Matches the data container's property name, which has the same text as this
                // wrapper's CounterPart.
                case nameof(CounterPart):
                    // sender may not be an IConnectionPoint; UpdateCounterPart then does nothing.
                    UpdateCounterPart(sender as IConnectionPoint);
                    break;
                case nameof(IConnectionPoint.Violation):
                case nameof(IConnectionPoint.IsValid):
                    // Consistency and the grid error depend on these values, so the whole object
                    // is reported as changed.
                    FireObjectChangedEvent();
                    break;
            }
        }
        #endregion

        /// <seealso cref="IVMConnectionPoint.Disconnect"/>
        public void Disconnect()
        {
            EncapsulatedObject.Disconnect();
        }

        /// <summary>
        /// Produces the correct string from the inner representation
        /// </summary>
        /// <returns></returns>
        private string GetViolationString()
        {
            StringBuilder strb = new StringBuilder();
            // Flags are listed in this fixed order, joined by ", ". For example, BorderWidth plus
            // Lane gives the border width label, then ", ", then the lane arrangement label. No
            // flag set gives an empty string.
            if (EncapsulatedObject.Violation.HasFlag(ConnectionPointViolationTypes.BorderWidth))
            {
                strb.Append(Resources.Label_Consistency_BorderWidth);
            }

            if (EncapsulatedObject.Violation.HasFlag(ConnectionPointViolationTypes.Height))
            {
                // A separator is only added once something is already in the builder, so no
                // leading comma appears.
                if (strb.Length != 0)
                {
                    strb.Append(", ");
                }
                strb.Append(Resources.Label_Consistency_HeightPoint);
            }

            if (EncapsulatedObject.Violation.HasFlag(ConnectionPointViolationTypes.HeightSlope))
            {
                if (strb.Length != 0)
                {
                    strb.Append(", ");
                }
                strb.Append(Resources.Label_Consistency_HeightSlope);
            }

            if (EncapsulatedObject.Violation.HasFlag(ConnectionPointViolationTypes.Lane))
            {
                if (strb.Length != 0)
                {
                    strb.Append(", ");
                }
                strb.Append(Resources.Label_Consistency_LaneArrangement);
            }

            if (EncapsulatedObject.Violation.HasFlag(ConnectionPointViolationTypes.LateralSlope))
            {
                if (strb.Length != 0)
                {
                    strb.Append(", ");
                }
                strb.Append(Resources.Label_Consistency_LateralSlopePoint);
            }

            if (EncapsulatedObject.Violation.HasFlag(ConnectionPointViolationTypes.NumberOfLanes))
            {
                if (strb.Length != 0)
                {
                    strb.Append(", ");
                }
                strb.Append(Resources.Label_Consistency_NumberOfLanes);
            }

            return strb.ToString();
        }

        #region IVMConnectionPoint

        /// <seealso cref="IVMConnectionPoint.ModifyAndConnect(IVMConnectionPoint)"/>
        public void ModifyAndConnect(VMConnectionPoint pCounterPart)
        {
            // pCounterPart must not be null; its data container is passed on directly.
            EncapsulatedObject.ModifyAndConnect(pCounterPart.EncapsulatedObject);
        }

        /// <seealso cref="IVMConnectionPoint.MoveAndConnect"/>
        public void MoveAndConnect(VMConnectionPoint pCounterPart)
        {
            EncapsulatedObject.MoveAndConnect(pCounterPart.EncapsulatedObject);
        }

        #endregion IVMConnectionPoint

        /// <summary>
        /// Polymorphic to the outside.
        /// </summary>
        /// <returns>this instance as string</returns>
        public override string ToString()
        {
            return EncapsulatedObject.ToString();
        }

        #region Helper methods

        /// <summary>
        /// Updates the field <see cref="counterPart"/> with every information available
        /// </summary>
        /// <param name="connectionPoint">The connection point from where to take this information from.</param>
        private void UpdateCounterPart(IConnectionPoint connectionPoint)
        {
            if (connectionPoint != null)
            {
                // Both wrappers are pointed at each other, so the link holds from either side.
                IConnectionPoint counterPart = connectionPoint.CounterPart;
                // A counterpart without a VMConnectionPoint wrapper leaves the current CounterPart
                // unchanged; only a missing counterpart clears it.
                if (counterPart != null)
                {
                    if (counterPart.Wrapper is VMConnectionPoint wrapperAsPoint)
                    {
                        wrapperAsPoint.CounterPart = this;
                        CounterPart = wrapperAsPoint;
                    }
                }
                else
                {
                    CounterPart = null;
                }
            }
        }

        #endregion Helper methods

        #region IXGridObject

        /// <inheritdoc />
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                // Unsubscribing stops the data container from keeping this wrapper alive and from
                // calling into it after disposal.
                encapsulatedObject.PropertyChanged -= ConnectionPoint_PropertyChanged;
            }

            position?.Dispose();
            slope?.Dispose();

            // References are dropped so the owner and counterpart are no longer held through this
            // point.
            owner = null;
            counterPart = null;
            base.Dispose();
        }
        #endregion

        #region IDXDataErrorInfo
        ///<inheritdoc />
        public void GetError(ErrorInfo info)
        {
            // A valid point leaves info untouched, so the grid shows no error.
            if (!IsValid)
            {
                // The bracketed part lists the violated aspects and is empty when no violation
                // flag is set.
                info.ErrorText = "Connection is invalid! [" + GetViolationString() + "]";
                info.ErrorType = ErrorType.Critical;
            }
        }

        ///<inheritdoc />
        public void GetPropertyError(string propertyName, ErrorInfo info) {
        }
        #endregion

    }
}

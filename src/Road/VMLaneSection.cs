using System;
using torneTec.QuaraRia.RoadGenerator.Data;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Class that encapsulates the object of type <code>LaneSection</code> for an easy binding to the corresponding XGrid.
    /// It adds some properties, which are bindable to the XGrid and represent the properties of the lanes on the right and 
    /// left-hand side of the lane section. 
    /// </summary>
    [Serializable()]
    public class VMLaneSection : VMBase
    {
        /// <summary>
        /// The total width is cached. It is not recomputed when lanes or borders change, only by
        /// the constructor, CalculateWidth or the internal Width setter.
        /// </summary>
        double m_width;
        LaneSection m_encapsulatedObject;
        VMCenterLane m_lane0;
        VMLane m_laneLeft1;
        VMLane m_laneLeft2;
        VMLane m_laneLeft3;
        VMLane m_laneLeft4;
        VMLane m_laneRight1;
        VMLane m_laneRight2;
        VMLane m_laneRight3;
        VMLane m_laneRight4;
        VMLaneHandler m_laneHandler;

        /// <summary>
        /// Constructor of the adapter object
        /// </summary>
        /// <param name="laneSection">QuaraRia object to adapt</param>
        /// <param name="lineInterpretation">line interpretation used to calculate the total width</param>
        public VMLaneSection(LaneSection laneSection, VMLineInterpretationTypes lineInterpretation)
        {
            m_encapsulatedObject = laneSection;
            // This subscription keeps the wrapper reachable for as long as the LaneSection is
            // reachable.
            m_encapsulatedObject.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(EncapsulatedObject_PropertyChanged);

            // The handler must exist before the slot mapping below, which iterates its lanes. The
            // center lane is wrapped separately and is not part of the handler.
            m_laneHandler = new VMLaneHandler(laneSection.Lanes);
            m_laneHandler.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(LaneHandler_PropertyChanged);

            m_lane0 = new VMCenterLane(laneSection.CenterLane);

            // Each wrapper is put into the slot matching its LaneIndex. An index outside 1..4 and
            // -1..-4 matches no case, so that lane stays in the handler but has no slot. A slot
            // with no matching lane stays null.
            foreach (VMLane lane in m_laneHandler.Lanes)
            {
                switch (lane.LaneIndex)
                {
                    case 4: m_laneLeft4 = lane; break;
                    case 3: m_laneLeft3 = lane; break;
                    case 2: m_laneLeft2 = lane; break;
                    case 1: m_laneLeft1 = lane; break;
                    case -1: m_laneRight1 = lane; break;
                    case -2: m_laneRight2 = lane; break;
                    case -3: m_laneRight3 = lane; break;
                    case -4: m_laneRight4 = lane; break;
                }
            }

            // An unrecognised interpretation falls through to the torneTec width. The value goes
            // straight to the field, so no "Width" change event is raised during construction.
            switch (lineInterpretation)
            {
                case VMLineInterpretationTypes.torneTec:
                default:
                    m_width = m_encapsulatedObject.Width(LineInterpretationTypes.torneTec);
                    break;
                case VMLineInterpretationTypes.ISO:
                    m_width = m_encapsulatedObject.Width(LineInterpretationTypes.ISO);
                    break;
            }

        }

        /// <summary>
        /// border width (in meters) of the boarder lane
        /// </summary>
        [PropertyGrid.SortOrder(30)]
        [PropertyGrid.Unit("m")]
        [PropertyGrid.StringFormat("{0:0.##}")]
        [PropertyGrid.RangeCheck(0.0, 1e6)]
        [XGrid.LocalizedDisplayName("XGrid_LaneSectionBorderWidth")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_LaneSectionBorderWidthDescription")]
        [HelpID(528482387)]
        public double BorderWidth { get { return m_encapsulatedObject.BorderWidth; } set { m_encapsulatedObject.BorderWidth = value; } }

        /// <summary>
        /// center lane of the lane section
        /// </summary>
        [PropertyGrid.SortOrder(15)]
        [XGrid.LocalizedDisplayName("XGrid_LaneSectionCenterLane")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_LaneSectionCenterLaneDescription")]
        [HelpID(528482388)]
        public VMCenterLane CenterLane { get { return m_lane0; } set { m_encapsulatedObject.CenterLane = value.EncapsulatedObject; m_lane0 = value; } }
        internal LaneSection EncapsulatedObject { get { return m_encapsulatedObject; } }
        /// <summary>
        /// index of the lane section (1 to n)
        /// </summary>
        [PropertyGrid.SortOrder(80)]
        [XGrid.LocalizedDisplayName("XGrid_LaneSectionIndex")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_LaneSectionIndexDescription")]
        [HelpID(528482389)]
        public int Index { get { return m_encapsulatedObject.Index; } }
        /// <summary>
        /// center lane of the lane section (used internally for management, in the XGrid shown as <see cref="CenterLane"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMCenterLane Lane0 { get { return m_lane0; } internal set { m_lane0 = value; FirePropertyChangedEvent("Lane0"); } }
        /// <summary>
        /// left hand lane next to the middle lane of the lane section (used internally for management, in the XGrid shown as part of <see cref="LaneList"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLane LaneLeft1 { get { return m_laneLeft1; } internal set { m_laneLeft1 = value; FirePropertyChangedEvent("LaneLeft1"); } }
        /// <summary>
        /// left hand lane of the lane section (used internally for management, in the XGrid shown as part of <see cref="LaneList"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLane LaneLeft2 { get { return m_laneLeft2; } internal set { m_laneLeft2 = value; FirePropertyChangedEvent("LaneLeft2"); } }
        /// <summary>
        /// left hand lane of the lane section (used internally for management, in the XGrid shown as part of <see cref="LaneList"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLane LaneLeft3 { get { return m_laneLeft3; } internal set { m_laneLeft3 = value; FirePropertyChangedEvent("LaneLeft3"); } }
        /// <summary>
        /// left hand lane of the lane section (used internally for management, in the XGrid shown as part of <see cref="LaneList"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLane LaneLeft4 { get { return m_laneLeft4; } internal set { m_laneLeft4 = value; FirePropertyChangedEvent("LaneLeft4"); } }
        /// <summary>
        /// list of all lanes of the lane section
        /// </summary>
        [PropertyGrid.SortOrder(10)]
        [PropertyGrid.Expanded(true)]
        [XGrid.LocalizedDisplayName("XGrid_LaneSectionLaneList")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_LaneSectionLaneListDescription")]
        [HelpID(528482390)]
        public VMLaneList LaneList { get { return new VMLaneList(m_encapsulatedObject.LanesList); } }
        /// <summary>
        /// right hand lane next to the middle lane of the lane section (used internally for management, in the XGrid shown as part of <see cref="LaneList"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLane LaneRight1 { get { return m_laneRight1; } internal set { m_laneRight1 = value; FirePropertyChangedEvent("LaneRight1"); } }
        /// <summary>
        /// right hand lane of the lane section (used internally for management, in the XGrid shown as part of <see cref="LaneList"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLane LaneRight2 { get { return m_laneRight2; } internal set { m_laneRight2 = value; FirePropertyChangedEvent("LaneRight2"); } }
        /// <summary>
        /// right hand lane of the lane section (used internally for management, in the XGrid shown as part of <see cref="LaneList"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLane LaneRight3 { get { return m_laneRight3; } internal set { m_laneRight3 = value; FirePropertyChangedEvent("LaneRight3"); } }
        /// <summary>
        /// right hand lane of the lane section (used internally for management, in the XGrid shown as part of <see cref="LaneList"/>)
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLane LaneRight4 { get { return m_laneRight4; } internal set { m_laneRight4 = value; FirePropertyChangedEvent("LaneRight4"); } }
        /// <summary>
        /// handler class for the management of the lanes on the right and left-hand side of the lane section
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public VMLaneHandler Lanes { get { return m_laneHandler; } }
        /// <summary>
        /// length (in meters) where this entity is valid 
        /// </summary>
        [PropertyGrid.SortOrder(60)]
        [PropertyGrid.Unit("m")]
        [PropertyGrid.StringFormat("{0:0.##}")]
        [PropertyGrid.RangeCheck(-1e6, 1e6)]
        [XGrid.LocalizedDisplayName("XGrid_AppenableItemLength")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_AppenableItemLengthDescription")]
        [HelpID(528482391)]
        public double Length { get { return m_encapsulatedObject.Length; } set { m_encapsulatedObject.Length = value; } }
        /// <summary>
        /// name of the lane section
        /// </summary>
        [PropertyGrid.SortOrder(100)]
        [XGrid.LocalizedDisplayName("XGrid_LaneSectionName")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_LaneSectionNameDescription")]
        [HelpID(528482392)]
        public string Name { get { return m_encapsulatedObject.Name; } set { m_encapsulatedObject.Name = value; } }
        /// <summary>
        /// offset of the reference line (in meters), defines the starting offset at the first element of a certain line type
        /// </summary>
        [PropertyGrid.SortOrder(50)]
        [PropertyGrid.Unit("m")]
        [PropertyGrid.StringFormat("{0:0.##}")]
        [PropertyGrid.RangeCheck(-1e6, 1e6)]
        [XGrid.LocalizedDisplayName("XGrid_LaneSectionOffsetReferenceLine")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_LaneSectionOffsetReferenceLineDescription")]
        [HelpID(528482393)]
        public double OffsetReferenceLine { get { return m_encapsulatedObject.OffsetReferenceLine; } set { m_encapsulatedObject.OffsetReferenceLine = value; } }
        /// <summary>
        /// start position (in meters) where this entity is valid 
        /// </summary>
        [PropertyGrid.SortOrder(70)]
        [PropertyGrid.Unit("m")]
        [PropertyGrid.StringFormat("{0:0.##}")]
        [XGrid.LocalizedDisplayName("XGrid_AppenableItemStart")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_AppenableItemStartDescription")]
        [HelpID(528482394)]
        public double S { get { return m_encapsulatedObject.S; } }
        /// <summary>
        /// transition length (in meters) for building the transition lines
        /// </summary>
        [PropertyGrid.SortOrder(40)]
        [PropertyGrid.Unit("m")]
        [PropertyGrid.StringFormat("{0:0.##}")]
        [PropertyGrid.RangeCheck(-1e6, 1e6)]
        [XGrid.LocalizedDisplayName("XGrid_LaneSectionTransitionLine")]
        [XGrid.LocalizedCategory("XGrid_LaneSectionCategory")]
        [XGrid.LocalizedDescription("XGrid_LaneSectionTransitionLineDescription")]
        [HelpID(528482395)]
        public double TransitionLength { get { return m_encapsulatedObject.TransitionLength; } set { m_encapsulatedObject.TransitionLength = value; } }
        /// <summary>
        /// represents the total width of the lane section
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public double Width { get { return m_width; } internal set { m_width = value; FirePropertyChangedEvent("Width"); } }

        /// <summary>
        /// The class is [Serializable], and subscribers to this event must not be serialized with
        /// it. After deserialization the event is null until someone subscribes again.
        /// </summary>
        [field: NonSerialized]
        internal event System.ComponentModel.PropertyChangedEventHandler LanePropertyChanged;


        /// <summary>
        /// Factory method which returns an instance of type <see cref="VMLaneSection"/>. 
        /// This method should be used to instantiate that type.
        /// </summary>
        /// <param name="lineInterpretation"></param>
        /// <returns>new instance of type <see cref="VMLaneSection"/></returns>
        public static VMLaneSection Create(VMLineInterpretationTypes lineInterpretation)
        {
            // This starts from a new LaneSection, so slots are filled only for the lanes that its
            // default Lanes collection already contains.
            LaneSection section = new LaneSection();
            return (new VMLaneSection(section, lineInterpretation));
        }

        private void AppendLane(Int32 index)
        {
            VMLane laneR2 = VMLane.Create();
            laneR2.LaneIndex = index;
            // A slot is filled only if the handler accepted the insert. The setter then raises a
            // change event named after the slot.
            if (Lanes.Insert(index, laneR2))
            {
                switch (index)
                {
                    case 1: LaneLeft1 = laneR2; break;
                    case 2: LaneLeft2 = laneR2; break;
                    case 3: LaneLeft3 = laneR2; break;
                    case 4: LaneLeft4 = laneR2; break;
                    case -1: LaneRight1 = laneR2; break;
                    case -2: LaneRight2 = laneR2; break;
                    case -3: LaneRight3 = laneR2; break;
                    case -4: LaneRight4 = laneR2; break;
                }
            }
        }

        /// <summary>
        /// This method appends a left-hand lane (numbered incrementally; i. e. 1, 2, 3, 4).
        /// </summary>
        public void AppendLaneToLeft()
        {
            // GetOuterLaneLeft gives the highest filled slot, not a count. With slots 1 and 3
            // filled, the new lane gets index 4 and slot 2 stays empty.
            Int32 index = GetOuterLaneLeft() + 1;
            // Two limits apply. The index bound keeps left lanes at 4 or fewer. The count check
            // covers the handler's shared collection of left and right lanes, so the two sides
            // together hold at most 4. For example, with 3 left lanes and 1 right lane, neither
            // append adds anything.
            if (index < 5 && Lanes.Lanes.Count < 4)
            {
                AppendLane(index);
            }
        }

        /// <summary>
        /// This method appends a right hand-lane (numbered decrementally; i. e. -1, -2, -3, -4).
        /// </summary>
        public void AppendLaneToRight()
        {
            // This mirrors the left side. The new index is one below the lowest filled right slot,
            // must stay above -5, and shares the total limit of 4 lanes.
            Int32 index = GetLastLaneRight() - 1;
            if (index > -5 && Lanes.Lanes.Count < 4)
            {
                AppendLane(index);
            }
        }

        /// <summary>
        /// This method calculates the width of a lane section based on the line interpretation. 
        /// </summary>
        /// <param name="lineInterpretation">line interpretation for calculating the width</param>
        public void CalculateWidth(VMLineInterpretationTypes lineInterpretation)
        {
            // There is no default case here. For any other value, Width keeps its old value and no
            // event is raised.
            switch (lineInterpretation)
            {
                case VMLineInterpretationTypes.torneTec:
                    Width = m_encapsulatedObject.Width(LineInterpretationTypes.torneTec);
                    break;
                case VMLineInterpretationTypes.ISO:
                    Width = m_encapsulatedObject.Width(LineInterpretationTypes.ISO);
                    break;
            }
        }

        /// <summary>
        /// This method creates a copy of the <code>LaneSection</code> instance wrapped by a <see cref="VMLaneSection"/>.
        /// </summary>
        /// <param name="lineInterpretation">line interpretation used to calculate the total width</param>
        /// <returns>copy of the actual <see cref="VMLaneSection"/> instance</returns>
        public VMLaneSection Copy(VMLineInterpretationTypes lineInterpretation)
        {
            // The copy gets a new LaneSection filled by CopyFrom. The returned wrapper therefore
            // has its own handler, lane wrappers and event subscriptions, and its width is
            // computed with the given interpretation.
            LaneSection section = new LaneSection();
            section.CopyFrom(m_encapsulatedObject);
            return (new VMLaneSection(section, lineInterpretation));
        }
        void EncapsulatedObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        { //pass the event
            // The change event is forwarded under the LaneSection's own property name, so the
            // wrapper properties with the same names refresh in the grid.
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// Returns the outermost filled left slot, checked from 4 inward, or 0 when there is no
        /// left lane.
        /// </summary>
        private Int32 GetOuterLaneLeft()
        {
            if (LaneLeft4 != null)
            {
                return 4;
            }
            else if (LaneLeft3 != null)
            {
                return 3;
            }
            else if (LaneLeft2 != null)
            {
                return 2;
            }
            else if (LaneLeft1 != null)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the outermost filled right slot, checked from -4 inward, or 0 when there is no
        /// right lane.
        /// </summary>
        private Int32 GetLastLaneRight()
        {
            if (LaneRight4 != null)
            {
                return -4;
            }
            else if (LaneRight3 != null)
            {
                return -3;
            }
            else if (LaneRight2 != null)
            {
                return -2;
            }
            else if (LaneRight1 != null)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// This method inserts a <see cref="VMBasicLane"/> at a certain index (lane index) position into the left or right hand lane collection of the actual <see cref="VMLaneSection"/>.
        /// </summary>
        /// <param name="laneIndex">index where to insert the <see cref="VMBasicLane"/></param>
        /// <param name="lane"><see cref="VMBasicLane"/> to insert</param>
        /// <returns><c>true</c>if insertion was successfull, <c>false</c> otherwise</returns>
        public Boolean InsertLane(Int32 laneIndex, VMBasicLane lane)
        {
            Boolean boolret = false;

            // Index 0 is the center lane and bypasses the lane handler. The lane must then be a
            // VMCenterLane, because otherwise the cast yields null and the CenterLane setter
            // throws when reading its EncapsulatedObject.
            if (laneIndex != 0)
            {
                if (Lanes.Insert(laneIndex, lane as VMLane))
                {
                    // A slot is set only after the handler accepts the lane. If the handler
                    // accepts an index beyond ±4, this still returns true but fills no slot.
                    switch (laneIndex)
                    {
                        case 1: LaneLeft1 = lane as VMLane; break;
                        case 2: LaneLeft2 = lane as VMLane; break;
                        case 3: LaneLeft3 = lane as VMLane; break;
                        case 4: LaneLeft4 = lane as VMLane; break;
                        case -1: LaneRight1 = lane as VMLane; break;
                        case -2: LaneRight2 = lane as VMLane; break;
                        case -3: LaneRight3 = lane as VMLane; break;
                        case -4: LaneRight4 = lane as VMLane; break;
                    }

                    boolret = true;
                }
            }
            else
            {
                //this is the middle lane
                CenterLane = lane as VMCenterLane;
                // The CenterLane setter updates the field and the LaneSection but raises no change
                // event. Assigning Lane0 afterwards raises "Lane0" for listeners.
                Lane0 = lane as VMCenterLane;
                boolret = true;
            }
            return boolret;
        }

        /// <summary>
        /// Change events from the lane handler are re-raised with this section as sender. The null
        /// check covers the case where nobody is subscribed.
        /// </summary>
        void LaneHandler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (LanePropertyChanged != null)
            {
                LanePropertyChanged(this, e);
            }
        }

        /// <summary>
        /// This method removes a left or right hand lane from the collection of left or right hand lanes.
        /// </summary>
        /// <param name="laneIndex">Index of the lane to remove</param>
        /// <returns><c>True</c> if deletion was sucessfull, <c>False</c> otherwise</returns>
        public Boolean RemoveLane(Int32 laneIndex)
        {
            Boolean boolret = false;
            // Short-circuit evaluation keeps index 0 away from the handler, so the center lane can
            // never be removed here.
            if (laneIndex != 0 && Lanes.RemoveAt(laneIndex))
            {
                // A slot is cleared only when the handler reports a removal. Inner lanes are not
                // renumbered, so removing lane 2 of 3 leaves slots 1 and 3 filled.
                switch (laneIndex)
                {
                    case 1: LaneLeft1 = null; break;
                    case 2: LaneLeft2 = null; break;
                    case 3: LaneLeft3 = null; break;
                    case 4: LaneLeft4 = null; break;
                    case -1: LaneRight1 = null; break;
                    case -2: LaneRight2 = null; break;
                    case -3: LaneRight3 = null; break;
                    case -4: LaneRight4 = null; break;
                }
                boolret = true;
            }
            return boolret;
        }

        /// <summary>
        /// This method removes the leftmost lane if this is not the center lane.
        /// </summary>
        public void RemoveOuterLeftLane()
        {
            Int32 laneIndex = GetOuterLaneLeft();
            // Zero means no left lane is filled, so there is nothing to remove.
            if (laneIndex > 0)
            {
                RemoveLane(laneIndex);
            }
        }

        /// <summary>
        /// This method removes the right most lane.
        /// </summary>
        public void RemoveOuterRightLane()
        {
            Int32 laneIndex = GetLastLaneRight();
            // Zero means no right lane is filled. Right indices are negative, so the check is the
            // reverse of the left one.
            if (laneIndex < 0)
            {
                RemoveLane(laneIndex);
            }
        }
    }
}

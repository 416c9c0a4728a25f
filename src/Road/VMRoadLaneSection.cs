namespace torneTec.QuaraRia.RoadGenerator.GUI.Road {
    using System.ComponentModel;
    using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
    using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
    using torneTec.Visualization.PropertyGrid;
    using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
    using torneTec.Visualization;

    /// <summary>
    /// The road VMRoadLaneSection.
    /// </summary>
    [System.Serializable]
    [TypeConverter(typeof(LaneSectionConverter))]
    public class VMRoadLaneSection : VMBasicLaneSection<VMCenterLane, VMLane> {
        #region Properties (6)
        /// <summary>
        /// Gets a value indicating whether is endsection.
        /// </summary>
        [Browsable(false)]
        public bool IsEndsection {
            // HasFlag is true when the IsEndSection bit is set, regardless of any other flags.
            get { return this.EncapsulatedObject.InternalFlags.HasFlag(AdditionalFlags.IsEndSection); }
        }
        /// <summary>
        /// Gets a value indicating whether [is preferred direct lane enabled].
        /// </summary>
        /// <value><c>true</c> if [is preferred direct lane enabled]; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool IsPreferredDirectLaneEnabled {
            // FilterModify uses this to decide whether the preferred-direct-lane descriptor is
            // kept.
            get { return this.EncapsulatedObject.PossibleDrivingDirection.HasFlag(DrivingDirectionTypes.Direct); }
        }

        /// <summary>
        /// Gets a value indicating whether [is preferred oncoming lane enabled].
        /// </summary>
        /// <value><c>true</c> if [is preferred oncoming lane enabled]; otherwise, <c>false</c>.</value>
         [Browsable(false)]
        public bool IsPreferredOncomingLaneEnabled {
            // FilterModify uses this to decide whether the preferred-oncoming-lane descriptor is
            // kept.
            get { return this.EncapsulatedObject.PossibleDrivingDirection.HasFlag(DrivingDirectionTypes.Oncoming); }
        }

        /// <summary>
        /// Gets or sets the index of the preferred direct lane.
        /// </summary>
        /// <value>The index of the preferred direct lane.</value>
        [LocalizedCategory("XGrid_PreferredLanesCategory", -1)]
        [LocalizedDescription("XGrid_LaneSectionPreferredDirectLaneDescription")]
        [LocalizedDisplayName("XGrid_LaneSectionPreferredDirectLane")]
        [SortOrder(27)]
        [HelpID(528482479)]
        public int PreferredDirectLaneIndex {
            get {
                return this.EncapsulatedObject.PreferredDirectLaneIndex;
            }

            set {
                // The index goes to the model unchanged. It is not checked against the lanes held
                // here.
                this.EncapsulatedObject.PreferredDirectLaneIndex = value;
            }
        }

        /// <summary>
        /// Gets or sets the index of the preferred oncoming lane.
        /// </summary>
        /// <value>The index of the preferred oncoming lane.</value>
        [LocalizedCategory("XGrid_PreferredLanesCategory", -1)]
        [LocalizedDescription("XGrid_LaneSectionPreferredOncomingLaneDescription")]
        [LocalizedDisplayName("XGrid_LaneSectionPreferredOncomingLane")]
        [SortOrder(26)]
        [HelpID(528482480)]
        public int PreferredOncomingLaneIndex {
            get {
               
                return this.EncapsulatedObject.PreferredOncomingLaneIndex;
            }

            set {
                // The index goes to the model unchanged. It is not checked against the lanes held
                // here.
                this.EncapsulatedObject.PreferredOncomingLaneIndex = value;
            }
        }


        /// <summary>
        /// Gets or sets the length of the transition.
        /// </summary>
        /// <value>The length of the transition.</value>
        [LocalizedCategory("XGrid_LaneSectionCategory")]
        [LocalizedDescription("XGrid_LaneSectionTransitionLineDescription")]
        [LocalizedDisplayName("XGrid_LaneSectionTransitionLine")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482481)]
        public double TransitionLength {
            get {
                
                return this.EncapsulatedObject.TransitionLength;
            }

            set {
                this.EncapsulatedObject.TransitionLength = value;
            }
        }
        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadLaneSection"/> class.
        /// </summary>
        /// <param name="laneSection">The lane section.</param>
        public VMRoadLaneSection(LaneSection laneSection,VMLineInterpretationTypes lineInterpretation)
            : base(laneSection, lineInterpretation) {
            // Index 0 is always the center lane. If the model's CenterLane is not a CenterLane,
            // "as" yields null and that null is wrapped.
            this.AddLaneByIndex(0, new VMCenterLane(laneSection.CenterLane as CenterLane));

            // Each lane is placed by its own LaneIndex, so the order of the Lanes collection does
            // not decide its position.
            foreach (Lane item in laneSection.Lanes) {
                this.AddLaneByIndex((item).LaneIndex, new VMLane(item));
            }
        }

     


        #endregion Constructors

        #region Methods (8)

        // Private Methods (1) 

        private static IXmlDataContractSerializer SerializeHelper {
            // Each access asks the factory for a new serializer, so Serialize and Deserialize
            // never share one instance.
            get { return torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create(); }
        }

        // Public Methods (5) 

        /// <summary>
        /// Creates this instance.
        /// </summary>
        /// <returns>A view model instance.</returns>
        public static VMRoadLaneSection Create(VMLineInterpretationTypes lineInterpretation) {
            LaneSection laneSection = new LaneSection();
            return new VMRoadLaneSection(laneSection, lineInterpretation);
        }

        /// <summary>
        /// Deserializes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>An instance of the <see cref="RoadGenerator.GUI.Road.VMRoadLaneSection"/> class.</returns>
        public static VMRoadLaneSection Deserialize(System.IO.MemoryStream item, VMLineInterpretationTypes lineInterpretation) {
            // The line interpretation is a constructor argument, not read from the stream. Callers
            // must pass it again to rebuild an equivalent view model.
            return new VMRoadLaneSection(SerializeHelper.Deserialize<LaneSection>(item), lineInterpretation);
        }

        /// <summary>
        /// Serializes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>A memory stream.</returns>
        public static System.IO.MemoryStream Serialize(VMRoadLaneSection item) {
            // Only the model is written. State held by the view model alone, such as the line
            // interpretation, is not in the stream.
            return SerializeHelper.Serialize(item.EncapsulatedObject);
        }

        /// <summary>
        /// Right offset to given lane index  according to line interpretation type
        /// </summary>
        /// <param name="laneIndex">lane Index</param>
        /// <param name="lit">line interpretation type</param>
        /// <returns>computed right width</returns>
        public double RightWidth(int laneIndex, LineInterpretationTypes lit) {
            // Takes the model's LineInterpretationTypes per call, which is separate from the
            // VMLineInterpretationTypes given at construction.
            return this.EncapsulatedObject.RightWidth(laneIndex, lit);
        }

        /// <summary>
        /// Left offset to given lane index  according to line interpretation type
        /// </summary>
        /// <param name="laneIndex">lane Index</param>
        /// <param name="lit">line interpretation type</param>
        /// <returns>computed left width</returns>
        public double LeftWidth(int laneIndex, LineInterpretationTypes lit) {
            return this.EncapsulatedObject.LeftWidth(laneIndex, lit);
        }

        /// <summary>
        /// Adds the lane.
        /// </summary>
        /// <param name="laneIndex">The lane index.</param>
        /// <param name="lane">The lane.</param>
        protected override void AddLane(int laneIndex, BasicLane lane) {
            // Uses the same rule as the constructor: index 0 becomes a center lane, any other
            // index a normal lane. A lane of the wrong type becomes null through "as".
            if (laneIndex == 0) {
                this.AddLaneByIndex(laneIndex, new VMCenterLane(lane as CenterLane));
            } else {
                this.AddLaneByIndex(laneIndex, new VMLane(lane as Lane));
            }
        }

        /// <summary>
        /// Filters the modify.
        /// </summary>
        /// <param name="originalPropertydescriptor">The original propertydescriptor.</param>
        /// <returns>A property description for this instance.</returns>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor) {
            // A null descriptor is handed back as is.
            if (originalPropertydescriptor == null) {
                return originalPropertydescriptor;
            }

            // Returns null instead of a descriptor while the Direct driving direction flag is not
            // set. Ordinal, case-sensitive name match.
            if (originalPropertydescriptor.Name.Equals("PreferredDirectLane") && !this.IsPreferredDirectLaneEnabled) {
                return null;
            }

            // Returns null instead of a descriptor while the Oncoming driving direction flag is
            // not set.
            if (originalPropertydescriptor.Name.Equals("PreferredOncomingLane") && !this.IsPreferredOncomingLaneEnabled) {
                return null;
            }

            return base.FilterModify(originalPropertydescriptor);
        }
        #endregion Methods
    }
}

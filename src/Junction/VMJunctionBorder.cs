/*
 * Wraps the border of a junction connection point for the property grid. It exposes the border
 * line type, the outer line, two scenery offsets and a scenery object, and each one reads or
 * writes the underlying JunctionConnectionPoint model. The constructor subscribes to the owning
 * VMJunctionConnectionPoint's PropertyChanged event and builds cached wrappers for the border
 * path, outer line, outer line path and scenery. Later change notifications rebuild the matching
 * wrapper and re-raise the name. FilterModify shows the scenery offsets only while the scenery is
 * Adapt. Dispose releases the wrappers and removes the subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;
using torneTec.Visualization;
using torneTec.QuaraRia.RoadGenerator.GUI.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    [TypeConverter(typeof(DynamicDisplayNameConverter))]
    [Serializable]
    public class VMJunctionBorder : VMPropertyReferenceContainer
    {
        #region Fields

        /// <summary>
        /// The model, taken from the owning view model with an "as" cast. Every accessor below goes
        /// through this reference.
        /// </summary>
        private JunctionConnectionPoint encapsulatedObject;
        /// <summary>
        /// Cached wrapper returned by OuterLine. SetOuterLine replaces it at construction and
        /// whenever the model reports a LineType change.
        /// </summary>
        private VMLineProperty outerLine;

        #endregion

        #region Properties

        #region Border Line

        [LocalizedDisplayName("XGrid_ConnectionPointBorderLineType")]
        [LocalizedDescription("XGrid_ConnectionPointBorderLineTypeDescription")]
        [LocalizedCategory("XGrid_ConnectionPointBorderLineCategory")]
        [SortOrder(100)]
        [HelpID(528482525)]
        public BorderLineTypes BorderLineType
        {
            get
            {
                // Only a model Spline maps to Spline. Every other BorderTypes value reads as
                // Straight.
                switch (encapsulatedObject.BorderType)
                {
                    case BorderTypes.Spline:
                        return BorderLineTypes.Spline;
                    default:
                        return BorderLineTypes.Straight;
                }
            }
            set
            {
                // Only the two named values are written. Any other BorderLineTypes value leaves
                // the model as it is.
                switch (value)
                {
                    case BorderLineTypes.Spline:
                        encapsulatedObject.BorderType = BorderTypes.Spline;
                        break;
                    case BorderLineTypes.Straight:
                        encapsulatedObject.BorderType = BorderTypes.Straight;
                        break;
                }
            }
        }

        /// <summary>
        /// One wrapper per absolute XY coordinate of the model's border path. The list instance is
        /// created once and only refilled, so anything holding a reference to it sees each rebuild.
        /// </summary>
        [Browsable(false)]
        public List<VMSplineVector> BorderLinePath { get; } = new List<VMSplineVector>();

        /// <summary>
        /// One wrapper per absolute XY coordinate of the model's line path. Like BorderLinePath,
        /// this list is refilled in place and never replaced.
        /// </summary>
        [Browsable(false)]
        public List<VMSplineVector> OuterLinePath { get; } = new List<VMSplineVector>();

        #endregion

        #region Scenery

        [LocalizedDisplayName("XGrid_ConnectionPointBorderLeftSceneryOffset")]
        [LocalizedDescription("XGrid_ConnectionPointBorderSceneryDescription")]
        [LocalizedCategory("XGrid_ConnectionPointBorderSceneryCategory")]
        [Unit("m")]
        [HelpID(528482603)]
        public double LeftSceneryOffset
        {
            // The left offset is backed by the model's NextSceneryOffset. The constructor
            // registers the same pairing through ExtendMapping.
            get => encapsulatedObject.NextSceneryOffset;
            set
            {
                encapsulatedObject.NextSceneryOffset = value;
            }
        }

        [LocalizedDisplayName("XGrid_LinesOuterLine")]
        [LocalizedDescription("XGrid_LinesOuterLineDescription")]
        [LocalizedCategory("XGrid_ConnectionPointBorderLineCategory")]
        [SortOrder(40)]
        [HelpID(528482526)]
        [ReadOnly(true)]
        public VMLineProperty OuterLine
        {
            get
            {
                return outerLine;
            }
            set
            {
                // The model line is assigned first. The cached wrapper is replaced only if the
                // model now holds exactly the assigned instance. If the model's setter substitutes
                // or ignores the value, OuterLine keeps returning the previous wrapper.
                encapsulatedObject.Line = (ILineProperty)value.EncapsulatedObject;
                if ((object)encapsulatedObject.Line == (object)value.EncapsulatedObject)
                {
                    outerLine = value;
                }
            }
        }

        /// <summary>
        /// This property is hidden from the grid. A change to it reaches the grid as
        /// "Border.OuterLineType", raised by VMJunctionConnectionPoint.
        /// </summary>
        [Browsable(false)]
        [LocalizedDisplayName("XGrid_LinesOuterLineType")]
        [LocalizedDescription("XGrid_LinesOuterLineTypeDescription")]
        [LocalizedCategory("XGrid_ConnectionPointBorderLineCategory")]
        [SortOrder(45)]
        [HelpID(528482527)]
        public LineTypes OuterLineType
        {
            get
            {
                return encapsulatedObject.LineType;
            }
            set
            {
                encapsulatedObject.LineType = value;
            }
        }

        [LocalizedDisplayName("XGrid_ConnectionPointBorderRightSceneryOffset")]
        [LocalizedDescription("XGrid_ConnectionPointBorderSceneryDescription")]
        [LocalizedCategory("XGrid_ConnectionPointBorderSceneryCategory")]
        [Unit("m")]
        [HelpID(528482604)]
        public double RightSceneryOffset
        {
            // The right offset is backed by the model's LocalSceneryOffset, matching the second
            // ExtendMapping call in the constructor.
            get => encapsulatedObject.LocalSceneryOffset;
            set
            {
                encapsulatedObject.LocalSceneryOffset = value;
            }
        }

        /// <summary>
        /// The whole object is replaced, never edited in place, by SceneryTypeChanged or
        /// ChangeSceneryType. Each replacement is a wrapper class matching the model's scenery
        /// kind.
        /// </summary>
        [LocalizedDisplayName("XGrid_ConnectionPointBorderScenery")]
        [LocalizedDescription("XGrid_ConnectionPointBorderSceneryDescription")]
        [LocalizedCategory("XGrid_ConnectionPointBorderSceneryCategory")]
        [Expanded(true)]
        [HelpID(528482528)]
        public VMJunctionScenery Scenery { get; private set; }

        [Browsable(false)]
        public SceneryTypes SceneryType
        {
            get
            {
                // Read from the current Scenery wrapper rather than from the model. FilterModify
                // relies on this value.
                return Scenery.Type;
            }
            set
            {

            }
        }

        #endregion

        [Browsable(false)]
        public VMJunctionConnectionPoint VmJunctionConnectionPoint { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The cached wrappers are built from the model immediately. This requires the model's
        /// BorderPath and LinePath to be non-null when the constructor runs.
        /// </summary>
        public VMJunctionBorder(VMJunctionConnectionPoint vmJunctionConnectionPoint) : base(vmJunctionConnectionPoint.EncapsulatedObject)
        {
            encapsulatedObject = vmJunctionConnectionPoint.EncapsulatedObject as JunctionConnectionPoint;

            VmJunctionConnectionPoint = vmJunctionConnectionPoint;
            // Model changes arrive here re-raised by the owning view model under their own names,
            // and the handler refreshes the cached wrappers. The subscription is removed in
            // Dispose.
            VmJunctionConnectionPoint.PropertyChanged += JunctionConnectionPointPropertyChanged;
            SetBorderPath();
            SetOuterLine();
            SetOuterLinePath();
            SceneryTypeChanged();

            // Pairs each grid property name with the model property that backs it, matching the
            // getters and setters above.
            ExtendMapping("LeftSceneryOffset", "NextSceneryOffset", encapsulatedObject);
            ExtendMapping("RightSceneryOffset", "LocalSceneryOffset", encapsulatedObject);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the model's scenery type first, then wraps the model's Scenery cast to the
        /// matching class. If that cast fails, the wrapper receives null. Each handled case raises
        /// an object-changed event. Any unhandled enum value changes nothing.
        /// </summary>
        public void ChangeSceneryType(SceneryTypes type)
        {
            switch (type)
            {
                case SceneryTypes.Adapt:
                    encapsulatedObject.SceneryType = JunctionConnectionPointSceneryTypes.Adapt;
                    Scenery = new VMJunctionESEmpty(encapsulatedObject.Scenery as ESEmpty);
                    FireObjectChangedEvent();
                    break;
                case SceneryTypes.Batter:
                    encapsulatedObject.SceneryType = JunctionConnectionPointSceneryTypes.Batter;
                    Scenery = new VMJunctionESBatter(encapsulatedObject.Scenery as ESBatter);
                    FireObjectChangedEvent();
                    break;
                case SceneryTypes.Bridge:
                    encapsulatedObject.SceneryType = JunctionConnectionPointSceneryTypes.Bridge;
                    Scenery = new VMJunctionESBridge(encapsulatedObject.Scenery as ESBridge);
                    FireObjectChangedEvent();
                    break;
            }
        }


        /// <summary>
        /// Disposes every path wrapper and empties both lists, then disposes the outer line and the
        /// scenery. Last, it detaches from the owning view model before the base disposal.
        /// </summary>
        public override void Dispose()
        {
            if (BorderLinePath != null)
            {
                foreach (VMSplineVector spline in BorderLinePath)
                {
                    spline.Dispose();
                }

                BorderLinePath.Clear();
            }
            if (outerLine != null)
            {
                outerLine.Dispose();
            }
            if (OuterLinePath != null)
            {
                foreach (VMSplineVector spline in OuterLinePath)
                {
                    spline.Dispose();
                }

                OuterLinePath.Clear();
            }
            if (Scenery != null)
            {
                Scenery.Dispose();
            }
            if (VmJunctionConnectionPoint != null)
            {
                // Dropping the handler stops the owning view model from keeping this object
                // reachable through its event.
                VmJunctionConnectionPoint.PropertyChanged -= JunctionConnectionPointPropertyChanged;
                VmJunctionConnectionPoint = null;
            }
            base.Dispose();
        }

        #endregion

        #region private Methods

        /// <summary>
        /// Every incoming name is re-raised unchanged first, then specific names trigger rebuilds.
        /// For example, "LinePath" only refills OuterLinePath without an object-changed event,
        /// while "LineType" replaces the outer line wrapper and raises an object-changed event.
        /// </summary>
        private void JunctionConnectionPointPropertyChanged(object? sender, PropertyChangedEventArgs? e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            if (e.PropertyName.Equals("LineType"))
            {
                SetOuterLine();
                FireObjectChangedEvent();
            }
            if (e.PropertyName.Equals("LinePath"))
            {
                SetOuterLinePath();
            }
            if (e.PropertyName.Equals("BorderPath"))
            {
                SetBorderPath();
            }
            if (e.PropertyName.Equals("BorderType"))
            {
                // The grid shows BorderLineType, which is computed from the model's BorderType, so
                // the computed name is raised as well.
                FirePropertyChangedEvent("BorderLineType");
            }
            if (e.PropertyName.Equals("SceneryType"))
            {
                SceneryTypeChanged();
                FireObjectChangedEvent();
            }
        }

        /// <summary>
        /// Uses the same type-to-wrapper mapping as ChangeSceneryType but reads the type from the
        /// model without writing it. "Scenery" is raised even when an unhandled type leaves the
        /// wrapper unchanged.
        /// </summary>
        private void SceneryTypeChanged()
        {
            switch (encapsulatedObject.SceneryType)
            {
                case JunctionConnectionPointSceneryTypes.Adapt:
                    Scenery = new VMJunctionESEmpty(encapsulatedObject.Scenery as ESEmpty);
                    break;
                case JunctionConnectionPointSceneryTypes.Batter:
                    Scenery = new VMJunctionESBatter(encapsulatedObject.Scenery as ESBatter);
                    break;
                case JunctionConnectionPointSceneryTypes.Bridge:
                    Scenery = new VMJunctionESBridge(encapsulatedObject.Scenery as ESBridge);
                    break;
            }
            FirePropertyChangedEvent("Scenery");
        }

        /// <summary>
        /// Returning null removes the descriptor from the grid. Both offsets appear only while the
        /// scenery type is Adapt; with Batter or Bridge, both are hidden.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            if (originalPropertydescriptor.Name.Equals("LeftSceneryOffset") && SceneryType != SceneryTypes.Adapt)
            {
                return null;
            }

            if (originalPropertydescriptor.Name.Equals("RightSceneryOffset") && SceneryType != SceneryTypes.Adapt)
            {
                return null;
            }

            return base.FilterModify(originalPropertydescriptor);
        }

        /// <summary>
        /// BorderLineType gets no items from the base context menu logic. Every other property
        /// falls through to the base.
        /// </summary>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {
            if (propertyName?.Equals("BorderLineType")==true)
            {
                return;
            }
            base.ModifyContextMenuItems(items, propertyName);
        }

        #region Lines

        /// <summary>
        /// Refills the list in the model's coordinate order, creating one VMSplineVector per
        /// absolute XY coordinate.
        /// </summary>
        private void SetBorderPath()
        {
            BorderLinePath.Clear();
            foreach (var item in encapsulatedObject.BorderPath.AbsoluteXYCoordinates)
            {
                BorderLinePath.Add(new VMSplineVector(item, true));
            }
        }

        /// <summary>
        /// Creates a new wrapper around the model's Line cast to LineProperty and stores it as the
        /// cached outer line.
        /// </summary>
        private void SetOuterLine()
        {
            LineTypes lineType = encapsulatedObject.LineType;
            outerLine = new VMLineProperty(encapsulatedObject.Line as LineProperty);
        }

        /// <summary>
        /// Refills OuterLinePath in the model's coordinate order, one VMSplineVector per absolute
        /// XY coordinate of LinePath.
        /// </summary>
        private void SetOuterLinePath()
        {
            OuterLinePath.Clear();
            foreach (var item in encapsulatedObject.LinePath.AbsoluteXYCoordinates)
            {
                OuterLinePath.Add(new VMSplineVector(item, true));
            }
        }

        #endregion

        #endregion
    }
}

/*
 * Abstract base view model that shows a road segment in the property grid and passes data through
 * to the segment model. Each subclass supplies EncapsulatedObject, and most read-only properties
 * here simply read from it. The constructor wraps the segment's absolute start and end positions
 * in vector view models and exposes them both as Start/End and as Nodes. Serialize and Deserialize
 * turn a segment model into a MemoryStream and back, using a serializer obtained from the factory
 * manager. Deserialize picks the concrete view model from the segment type.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    public abstract class VMSegment : VMAppendableItem
    {
        #region helper
        /// <summary>
        /// Each access asks the factory manager for the factory and calls Create again; nothing is
        /// cached in this class.
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
        {
            get { return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create(); }
        }
        #endregion

        #region constructor
        protected VMSegment(ISegment encapsulatedObject)
            : base(encapsulatedObject)
        {
            // The `as` cast gives null when the position is not a SplineVector.
            this.Start = new VMSplineVector(encapsulatedObject.AbsoluteStartPosition as SplineVector,false);
            this.End = new VMSplineVector(encapsulatedObject.AbsoluteEndPosition as SplineVector,false);
            // Nodes holds the same two instances as Start and End, in that order, so Nodes[0] is
            // Start and Nodes[1] is End.
            this.Nodes = new ObservableCollection<VMSplineVector>() {Start,End};
        }
        #endregion

        #region properties
        [Browsable(false)]
        public ObservableCollection<VMSplineVector> Nodes { get; private set; }

        [Browsable(false)]
        public ISplineVector AbsoluteStartPosition
        {
            get { return this.EncapsulatedObject.AbsoluteStartPosition; }
        }
        [Browsable(false)]
        public ISplineVector AbsoluteEndPosition
        {
            get { return this.EncapsulatedObject.AbsoluteEndPosition; }
        }

        [Browsable(true), DeactivatedAttribute, SortOrder(30)]
        [LocalizedCategory("XGrid_Category_Segment"), LocalizedDescription("XGrid_Segment_StartVectorDescription"), LocalizedDisplayName("XGrid_Segment_StartVector")]
        [HelpID(503316483)]
        public VMSplineVector Start { get; private set; }

        [Browsable(true), DeactivatedAttribute, SortOrder(20)]
        [LocalizedCategory("XGrid_Category_Segment"), LocalizedDescription("XGrid_Segment_EndVectorDescription"), LocalizedDisplayName("XGrid_Segment_EndVector")]
        [HelpID(503316484)]
        public VMSplineVector End { get; private set;}

        [Browsable(false)]
        public SegmentViolationTypes Violation
        {
            get { return this.EncapsulatedObject.Violation; }
        }

        [Browsable(false)]
        public bool IsValid
        {
            get { return this.EncapsulatedObject.IsValid; }
        }

        /// <summary>
        /// A read-only copy of the segment type for the grid, while the settable Type below is
        /// hidden from it.
        /// </summary>
        [System.ComponentModel.ReadOnly(true)]
        [LocalizedCategory("XGrid_Category_Segment"), LocalizedDescription("XGrid_Segment_TypeDescription"), LocalizedDisplayName("XGrid_Segment_Type")]
        [SortOrder(90)]
        [HelpID(528482326)]
        public abstract SegmentTypes TypeForXGrid { get; }

        [Browsable(false)]
        public abstract SegmentTypes Type { get; set; }

        [LocalizedCategory("XGrid_Category_Segment"), LocalizedDescription("XGrid_Segment_IndexDescription"), LocalizedDisplayName("XGrid_Segment_Index")]
        [SortOrder(80)]
        [HelpID(528482322)]
        public abstract override int Index { get; }

        [LocalizedCategory("XGrid_Category_Segment"), LocalizedDescription("XGrid_Segment_LengthDescription"), LocalizedDisplayName("XGrid_Segment_Length")]
        [RangeCheck(-1e+06, 1e+06), SortOrder(60), StringFormat("{0:0.##}"), Unit("m")]
        [HelpID(528482323)]
        public abstract override double Length { get; set; }

        [LocalizedCategory("XGrid_Category_Segment"), LocalizedDescription("XGrid_Segment_NameDescription"), LocalizedDisplayName("XGrid_Segment_Name")]
        [SortOrder(100)]
        [HelpID(528482324)]
        public abstract override string Name { get; set; }

        [LocalizedCategory("XGrid_Category_Segment"), LocalizedDescription("XGrid_Segment_SDescription"), LocalizedDisplayName("XGrid_Segment_S")]
        [SortOrder(70), StringFormat("{0:0.##}"), Unit("m")]
        [HelpID(528482325)]
        public abstract override double S { get; }
        #endregion

        #region other methods
        /// <summary>
        /// Every pass-through property and Serialize read the model through this, so each subclass
        /// must return its wrapped segment.
        /// </summary>
        internal abstract Segment EncapsulatedObject { get; }

        /// <summary>
        /// Reads a Segment and chooses the view model from its Type. For example, Circular yields a
        /// VMCircular. Any type without a case falls back to VMStraight, where the `as` cast gives
        /// null if the object is not a Straight.
        /// </summary>
        public static VMSegment Deserialize(MemoryStream item)
        {
            var temp = SerializeHelper.Deserialize<Segment>(item);

            switch (temp.Type)
            {
                case SegmentTypes.Straight:
                    return new VMStraight(temp as Straight);
                case SegmentTypes.Circular:
                    return new VMCircular(temp as Circular);
                case SegmentTypes.Clothoid:
                    return new VMClothoid(temp as Clothoid);
                case SegmentTypes.Spline:
                    return new VMSpline(temp as Spline);
                default:
                    return new VMStraight(temp as Straight);
            }
        }

        /// <summary>
        /// Only the underlying segment model is written. Deserialize builds new view models around
        /// the model it reads back.
        /// </summary>
        public static MemoryStream Serialize(VMSegment item)
        {
            return SerializeHelper.Serialize<Segment>(item.EncapsulatedObject);
        }
        #endregion

        #region IDisposable Members
        /// <summary>
        /// End and Start are the vector view models created in the constructor, and they are
        /// disposed before the base class runs its own cleanup.
        /// </summary>
        public override void Dispose()
        {
            this.End.Dispose();
            this.Start.Dispose();
            base.Dispose();
        }
        #endregion
    }
}

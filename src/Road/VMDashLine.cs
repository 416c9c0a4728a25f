using System;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// View Model of a dashed line marking.
    /// A lane can be marked on the left or the right side with  a dash-line.
    /// </summary>
    [Serializable]
    public class VMDashLine : VMSolidLine
    {
        #region Public Properties

        /// <summary>
        /// <para>de: Marking</para>
        /// <para>en: Defines whether the line is cut off at the end of the road.</para>
        /// </summary>
        [LocalizedDescription("XGrid_DashLineCutEndLineDescription")]
        [LocalizedDisplayName("XGrid_DashLineCutEndLine")]
        [SortOrder(84)]
        [Visualization.HelpID(528482718)]
        public virtual bool CutEndLine
        {
            // Reads and writes go straight to the model. The view model keeps no copy, so a change
            // made on the model shows here at once.
            get { return EncapsulatedObject.CutEndLine; }
            set { EncapsulatedObject.CutEndLine = value; }
        }

        /// <summary>
        /// Typed as DashLine so the dash-specific properties reach the model without a cast. It is
        /// null until the constructor body runs, so these properties would throw if read during the
        /// base constructor.
        /// </summary>
        internal DashLine EncapsulatedObject { get; set; }

        /// <summary>
        /// <para>de: Marking</para>
        /// <para>en: Defines the gap length.</para>
        /// <para>Unit: m</para>
        /// </summary>
        [LocalizedDescription("XGrid_DashLineGapLengthDescription")]
        [LocalizedDisplayName("XGrid_DashLineGapLength")]
        [SortOrder(86)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482719)]
        public virtual double GapLength
        {
            get { return EncapsulatedObject.GapLength; }
            set { EncapsulatedObject.GapLength = value; }
        }

        /// <summary>
        /// <para>de: Marking</para>
        /// <para>en: Defines the line length.</para>
        /// <para>Unit: m</para>
        /// </summary>
        [LocalizedDescription("XGrid_DashLineLineLengthDescription")]
        [LocalizedDisplayName("XGrid_DashLineLineLength")]
        [SortOrder(88)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482720)]
        public virtual double LineLength
        {
            get { return EncapsulatedObject.LineLength; }
            set { EncapsulatedObject.LineLength = value; }
        }

        #endregion

        #region Constructors and Destructors

        /// <inheritdoc/>
        public VMDashLine(DashLine encapsulatedObject)
            : base(encapsulatedObject)
        {
            // The base constructor has already received this same object, so both levels wrap one
            // instance.
            EncapsulatedObject = encapsulatedObject;
        }

        #endregion
    }
}

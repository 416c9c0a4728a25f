using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// The base class for all positions.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(PositionConverter))]
    public abstract class VMPosition : VMPropertyReferenceContainer
    {
        #region ctor

        /// <summary>
        /// Constructor initializing an instance of this class
        /// </summary>
        /// <param name="encapsulatedObject">The encapsulated position</param>
        public VMPosition(torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.IPropertyReferenceContainer encapsulatedObject) : base(encapsulatedObject)
        {
        }

        #endregion ctor

        /// <seealso cref="IVMPosition.X"/>
        [LocalizedDescription("XGrid_PositionXDescription")]
        [LocalizedDisplayName("XGrid_PositionX")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482410)]
        public abstract double X { get; set; }

        /// <seealso cref="IVMPosition.Y"/>
        [LocalizedDescription("XGrid_PositionYDescription")]
        [LocalizedDisplayName("XGrid_PositionY")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482411)]
        public abstract double Y { get; set; }

        /// <seealso cref="IVMPosition.Z"/>
        [LocalizedDescription("XGrid_PositionZDescription")]
        [LocalizedDisplayName("XGrid_PositionZ")]
        [SortOrder(30)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482412)]
        public abstract double Z { get; set; }

        /// <seealso cref="IVMPosition.AngleZ"/>
        [LocalizedDescription("XGrid_PositionAngleZDescription")]
        [LocalizedDisplayName("XGrid_PositionAngleZ")]
        [SortOrder(20)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482409)]
        public abstract double AngleZ { get; set; }

        /// <summary>
        /// Gets the &quot;internal&quot; orientation value of the position.
        /// </summary>
        [Browsable(false)]
        public abstract double DrawAngleZ { get; }

        /// <seealso cref="IVMPosition.AngleX"/>
        [Browsable(false)]
        public abstract double AngleX { get; set; }

        /// <seealso cref="IVMPosition.LateralSlope"/>
        [Browsable(false)]
        public double LateralSlope => Position.LateralSlope;

        /// <summary>
        /// Gets the encapsulated object.
        /// </summary>
        internal abstract Position Position { get; }
    }
}

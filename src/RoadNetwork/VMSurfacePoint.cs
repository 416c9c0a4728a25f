/*
 * Shared base for view models that show a point with X, Y and a rotation about Z in the property
 * grid. Subclasses supply the values and the underlying model point. In the grid the rotation
 * comes first, then Y, then X, as set by SortOrder 1, 2 and 3. DrawAngleZ gives the rotation with
 * its sign flipped for drawing.
 */
using System;
using System.ComponentModel;

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
    /// <summary>
    /// This class should be inherited from and it serves as a view model which
    /// implements common functionality whenever a surface point is required.    
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SurfacePointConverter))]
    public abstract class VMSurfacePoint : VMPropertyReferenceContainer
    {
        /// <summary>
        /// The container is handed to the base class, and subclasses keep their own typed reference
        /// to it.
        /// </summary>
        public VMSurfacePoint(IPropertyReferenceContainer encapsulatedObject) : base(encapsulatedObject)
        { 
        }

        [LocalizedDescription("XGrid_PointAngleZDescription")]
        [LocalizedDisplayName("XGrid_PointAngleZ")]
        [SortOrder(1)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(528482428)]
        public abstract double AngleZ { get; set; }

        [Browsable(false)]
        public double DrawAngleZ
        {
            // Flips the sign of the rotation for drawing, so 30° becomes -30°.
            get { return AngleZ * -1; }
        }

        internal abstract Point EncapsulatedObject { get; }

        [LocalizedDescription("XGrid_PointXDescription")]
        [LocalizedDisplayName("XGrid_PointX")]
        [SortOrder(3)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482429)]
        public abstract double X { get; set; }

        [LocalizedDescription("XGrid_PointYDescription")]
        [LocalizedDisplayName("XGrid_PointY")]
        [SortOrder(2)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482430)]
        public abstract double Y { get; set; }
    }
}

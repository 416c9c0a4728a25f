/*
 * Presents a surface's friction and tire parameter in the property grid and writes edits straight
 * through to the wrapped model. Change notices from the model come back as property-change events
 * under the same names, followed by an object-changed event. The constructor subscribes to the
 * model and Dispose unsubscribes.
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
    /// This class serves as a view model which wraps surfaces.    
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(SurfaceConverter))]
    public class VMSurfaceCondition : VMPropertyReferenceContainer
    {
        /// <summary>
        /// The wrapped model surface, which the getters and setters below read and write.
        /// </summary>
        private Surface encapsulatedObject;

        /// <summary>
        /// Initializes a new instance of the <see cref="VMSurfaceCondition"/> class.
        /// </summary>
        /// <param name="surface">The surface.</param>
        public VMSurfaceCondition(Surface surface)
            : base(surface)
        {
            encapsulatedObject = surface;
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        internal Surface EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        [LocalizedCategory("XGrid_SurfaceConditionCategory")]
        [LocalizedDescription("XGrid_SurfaceConditionFrictionDescription")]
        [LocalizedDisplayName("XGrid_SurfaceConditionFriction")]
        [RangeCheck(0, 1)]
        [StringFormat("{0:0.##}")]
        [HelpID(528482320)]
        public double Friction
        {
            get { return encapsulatedObject.Friction; }
            set { encapsulatedObject.Friction = value; }
        }

        [LocalizedCategory("XGrid_SurfaceConditionCategory")]
        [LocalizedDescription("XGrid_SurfaceConditionTireParameterDescription")]
        [LocalizedDisplayName("XGrid_SurfaceConditionTireParameter")]
        [HelpID(528482321)]
        public SurfaceConditionTypes TireParameter
        {
            get { return encapsulatedObject.TireParameter; }
            set { encapsulatedObject.TireParameter = value; }
        }

        /// <summary>
        /// The null check stops unsubscription from throwing when no surface is held.
        /// </summary>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The grid gets the model's property name unchanged, and the object-changed event then
            // tells listeners the surface as a whole changed.
            this.FirePropertyChangedEvent(e.PropertyName);
            FireObjectChangedEvent();
        }
    }
}

using System;
using System.ComponentModel;
using System.Linq;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Encapsulates and road's <see cref="RoadStartParameter"/> and <see cref="RoadStartHeight"/> element and provides a bunch of units, limits etc.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(RoadStartParameterConverter))]
    public class VMRoadStartParameter : VMPropertyReferenceContainer, IVMRoadNetworkElementPosition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadStartParameter"/> class.
        /// </summary>
        /// <param name="road">encapsulated road</param>
        public VMRoadStartParameter(torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Road road): base(road)
        {
            // Must be set first, because every accessor and the mapping below read through it.
            this.EncapsulatedObject = road;

            // RoadStartParameter must be non-null here; unlike the mapping lines, this access has
            // no null-conditional.
            this.EncapsulatedObject.RoadStartParameter.PropertyChanged += this.EncapsulatedObject_PropertyChanged;

            // Pairs view model property names with members of other model objects, e.g. AngleX
            // with Angle of the first lateral slope and Z with H of the first height. The
            // null-conditional only covers missing collections. First() on an empty list throws,
            // so the road needs at least one lateral slope and one height entry.
            ExtendMapping("AngleX", "Angle", this.EncapsulatedObject?.LateralSlopes?.First());
            ExtendMapping("AngleZ", "Tangent", this.EncapsulatedObject?.Segments?.StartParameter);
            ExtendMapping("X", "X", this.EncapsulatedObject?.Segments?.StartParameter);
            ExtendMapping("Y", "Y", this.EncapsulatedObject?.Segments?.StartParameter);
            ExtendMapping("Z", "H", this.EncapsulatedObject?.Heights?.First());
        }


        #region Properties

        /// <summary>
        /// Gets or sets the lateral slope angle at road start 
        /// </summary>
        [LocalizedCategory("XGrid_RoadStartParameterCategory")]
        [LocalizedDescription("XGrid_RoadStartParameterLateralSlopeAngleDescription")]
        [LocalizedDisplayName("XGrid_RoadStartParameterLateralSlopeAngle")]
        [ReadOnly(true)]
        [Browsable(false)]
        [SortOrder(6)]
        [StringFormat("{0:0.##}")]
        [Unit("°")] 
        [HelpID(0x1E83E0C2)]
        public double AngleX
        {
            get 
            {
                return this.EncapsulatedObject.RoadStartParameter.Q;
            }

            set 
            { 
                // A model change of Q would be forwarded as Q, not AngleX, so AngleX is raised
                // here explicitly.
                this.EncapsulatedObject.RoadStartParameter.Q = value;
                this.FirePropertyChangedEvent("AngleX");
            }
        }


        /// <summary>
        /// Gets or sets the tangent angle at road start 
        /// </summary>
        [LocalizedCategory("XGrid_RoadStartParameterCategory")]
        [LocalizedDescription("XGrid_RoadStartParameterTangentDescription")]
        [LocalizedDisplayName("XGrid_RoadStartParameterTangent")]
        [SortOrder(7)]
        [StringFormat("{0:0.##}")]
        [Unit("°")]
        [HelpID(0x1E83E0C1)]
        public double AngleZ
        {
            get 
            {
                return this.EncapsulatedObject.RoadStartParameter.Angle; 
            }

            set
            { 
                this.EncapsulatedObject.RoadStartParameter.Angle = value;
                // If the model also raises Angle, the handler raises AngleZ again, so listeners
                // may see AngleZ twice for one set.
                this.FirePropertyChangedEvent("AngleZ");
            }
        }

        /// <summary>
        /// Gets encapsulated road
        /// </summary>
        [Browsable(false)]
        public torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Road EncapsulatedObject { get; private set; }

        /// <summary>
        /// Gets or sets the x-coordinate of road start point 
        /// </summary>
        [LocalizedCategory("XGrid_RoadStartParameterCategory")]
        [LocalizedDescription("XGrid_PointXDescription")]
        [LocalizedDisplayName("XGrid_PointX")]
        [SortOrder(10)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(0x1E83E0C3)]
        public double X
        {
            // X, Y and Z have the same names on the model, so the handler's forwarding covers
            // their notifications without an explicit raise.
            get { return this.EncapsulatedObject.RoadStartParameter.X; }
            set { this.EncapsulatedObject.RoadStartParameter.X = value; }
        }

        /// <summary>
        /// Gets or sets the y-coordinate of road start point 
        /// </summary>
        [LocalizedCategory("XGrid_RoadStartParameterCategory")]
        [LocalizedDescription("XGrid_PointYDescription")]
        [LocalizedDisplayName("XGrid_PointY")]
        [SortOrder(9)]
        [StringFormat("{0:0.##}")]
        [Unit("m")] 
        [HelpID(0x1E83E0C4)]
        public double Y
        {
            get { return this.EncapsulatedObject.RoadStartParameter.Y; }
            set { this.EncapsulatedObject.RoadStartParameter.Y = value; }
        }

        /// <summary>
        /// Gets or sets the z-coordinate of road start point 
        /// </summary>
        [LocalizedCategory("XGrid_RoadStartParameterCategory")]
        [LocalizedDescription("XGrid_PointZDescription")]
        [LocalizedDisplayName("XGrid_PointZ")]
        [ReadOnly(true)]
        [SortOrder(8)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(0x1E83E0C5)]
        public double Z
        {
            get { return this.EncapsulatedObject.RoadStartParameter.Z; }
            set { this.EncapsulatedObject.RoadStartParameter.Z = value; }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// inherited from base class VMPropertyReferenceContainer
        /// </summary>
        public override void Dispose()
        {
            // Null-conditional so Dispose also runs when the road or its start parameter is
            // missing.
            if (this.EncapsulatedObject?.RoadStartParameter != null)
            {
                this.EncapsulatedObject.RoadStartParameter.PropertyChanged -= this.EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }
       
        #endregion

        #region Private methods

        /// <summary>
        /// Used when the encapsualted <see cref="RoadStartParameter"/> changed
        /// </summary>
        /// <param name="sender">sender of the property</param>
        /// <param name="e">changed property</param>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The model names the tangent Angle, so it is translated to AngleZ; the raw name is
            // still forwarded below.
            if (e.PropertyName.Equals("Angle"))
            {
                this.FirePropertyChangedEvent("AngleZ");
            }

            this.FirePropertyChangedEvent(e.PropertyName);
        }

        #endregion
    }
}

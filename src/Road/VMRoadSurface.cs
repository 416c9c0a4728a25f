using System;
using System.Linq;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Text;

using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.Junction;
using torneTec.QuaraRia.RoadGenerator.Messages;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.Visualization;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Encapsulates one <see cref="Map<RoadMapPoint>"/> element and provides a bunch of units, limits etc.
    /// </summary>
    [Serializable]
    public abstract class VMRoadSurface : VMPropertyReferenceContainer
    {
        #region Properties

        /// <summary>
        /// Gets the encapsulated <see cref="Map<RoadMapPoint>"/> object
        /// </summary>
        internal abstract Map<RoadMapPoint> EncapsulatedObject { get; }

        /// <summary>
        /// Gets the group of map
        /// </summary>
        [Browsable(false)]
        public abstract string Group { get; }

        /// <summary>
        /// Gets or sets the length of map
        /// This parameter could not be changed because it is defined with map points properties.
        /// </summary>
        [LocalizedDescription("XGrid_SurfaceLengthDescription")]
        [LocalizedDisplayName("XGrid_SurfaceLength")]
        [ReadOnly(true)]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")] 
        [HelpID(0x1E83E01E)]
        public abstract double Length { get; set; }

        /// <summary>
        /// Gets the map type
        /// </summary>
        [Browsable(false)]
        public abstract string MapType { get; }

        /// <summary>
        /// Gets or sets the name of map
        /// </summary>
        [LocalizedDescription("XGrid_SurfaceNameDescription")]
        [LocalizedDisplayName("XGrid_SurfaceName")]
        [SortOrder(100)]
        [HelpID(0x1E83E01F)] 
        public abstract string Name { get; set; }

        /// <summary>
        /// Gets the map type
        /// </summary>
        [LocalizedDescription("XGrid_SurfaceTypeDescription")]
        [LocalizedDisplayName("XGrid_SurfaceType")]
        [SortOrder(90)]
        [HelpID(0x1E83E021)]
        public abstract MapTypes Type { get; }

        /// <summary>
        /// Gets or sets the width of map
        /// This parameter could not be changed because it is defined with map points properties.
        /// </summary>
        [LocalizedDescription("XGrid_SurfaceWidthDescription")]
        [LocalizedDisplayName("XGrid_SurfaceWidth")]
        [ReadOnly(true)]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(0x1E83E022)]
        public abstract double Width { get; set; }

        #endregion

        #region Type methods

        /// <summary>
        /// Gets the "Type" attribute of a map as a .NET type. This attribute is used for different unit and limit handling.
        /// </summary>
        /// <returns>The .NET type attribute of the map</returns>
        public abstract System.Type GetType();

        #endregion

        #region serialization

        /// <summary>
        /// Gets or sets the serialization helper
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
        {
            // A new serializer is obtained from the factory on every access.
            get { return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create(); }
        }

        /// <summary>
        /// Deserialize from Memory Stream
        /// </summary>
        /// <param name="item">object to deserialize</param>
        /// <returns>genereated VM</returns>
        public static VMRoadSurface Deserialize(MemoryStream item)
        {
            // The stream must hold a map, because a null result fails when Type is read below.
            Map<RoadMapPoint> map = SerializeHelper.Deserialize<Map<RoadMapPoint>>(item);

            VMRoadSurface retVal = null;

            // Each case casts to the concrete map class with "as", so Type must match the runtime
            // class, otherwise the view model is built from null. A type not listed leaves the
            // result null.
            switch (map.Type)
            {
                case MapTypes.FrictionMap:
                    retVal = new VMRoadFrictionMap(map as FrictionMap<RoadMapPoint>);
                    break;
                case MapTypes.HeightMap:
                    retVal = new VMRoadHeightMap(map as HeightMap<RoadMapPoint>);
                    break;
                case MapTypes.HeightSineMap:
                    retVal = new VMRoadHeightSineMap(map as HeightSineMap<RoadMapPoint>);
                    break;
                case MapTypes.TextureMap:
                    retVal = new VMRoadTextureMap(map as TextureMap<RoadMapPoint>);
                    break;
                case MapTypes.TireMap:
                    retVal = new VMRoadTireMap(map as TireMap<RoadMapPoint>);
                    break;
                case MapTypes.TrapezoidHeightMap:
                    retVal = new VMRoadTrapezoidHeightMap(map as TrapezoidHeightMap<RoadMapPoint>);
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Serializes VR VMRoadSurface items to Memory Stream
        /// </summary>
        /// <param name="item">items to serialize</param>
        /// <returns>Memory Stream containing the serialized object</returns>
        public static MemoryStream Serialize(VMRoadSurface item)
        {
            // Only the wrapped map is written; the relative start point view model is not part of
            // the stream.
            return SerializeHelper.Serialize(item.EncapsulatedObject);
        }

        #endregion

        #region ConvertToJunctionSurface

        /// <summary>
        /// converts a VMRoadSurface to a VMJunctionSurface
        /// </summary>
        /// <returns>VMJunctionSurface</returns>
        public VMJunctionSurface ConvertToJunctionSurface()
        {
            // The map is converted to junction points before its type is switched on; the cases
            // mirror Deserialize.
            IMap<JunctionMapPoint> map = this.EncapsulatedObject.Convert<JunctionMapPoint>();

            VMJunctionSurface retVal = null;

            switch (map.Type)
            {
                case MapTypes.FrictionMap:
                    retVal = new VMJunctionFrictionMap(map as FrictionMap<JunctionMapPoint>);
                    break;
                case MapTypes.HeightMap:
                    retVal = new VMJunctionHeightMap(map as HeightMap<JunctionMapPoint>);
                    break;
                case MapTypes.HeightSineMap:
                    // Height sine maps have no junction counterpart, so a message is submitted and
                    // null is returned; callers must handle null.
                    RoadGeneratorMessageManagerAdapter.Instance.Submit(new GUI_JUNCTION_SURFACE_NOT_SUPPORTED());
                    break;
                case MapTypes.TextureMap:
                    retVal = new VMJunctionTextureMap(map as TextureMap<JunctionMapPoint>);
                    break;
                case MapTypes.TireMap:
                    retVal = new VMJunctionTireMap(map as TireMap<JunctionMapPoint>);
                    break;
                case MapTypes.TrapezoidHeightMap:
                    // The same holds for trapezoid height maps.
                    RoadGeneratorMessageManagerAdapter.Instance.Submit(new GUI_JUNCTION_SURFACE_NOT_SUPPORTED());
                    break;
            }

            return retVal;
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadSurface"/> class.
        /// </summary>
        /// <param name="baseMap">encapsulated base map</param>
        public VMRoadSurface(Map<RoadMapPoint> baseMap)
            : base(baseMap)
        {
            // Runs after the base constructor; baseMap must be non-null since its StartPoint is
            // wrapped here.
            this.RelativeStartPoint = new VMRoadSurfacePoint(baseMap.StartPoint);
            // This subscription is removed in Dispose before the point is disposed.
            this.RelativeStartPoint.PropertyChanged += new PropertyChangedEventHandler(this.RelativeSurfacePoint_PropertyChanged);
        }

        #region aggregated properties

        /// <summary>
        /// Gets the offset of map for right line
        /// </summary>
        [Browsable(false)]
        public double OffsetRight
        {
            // Lateral distance, always non-negative: StartPoint.Y = 0.5 and StartPointRight.Y =
            // -1.5 give 2.0.
            get { return Math.Abs(this.EncapsulatedObject.StartPoint.Y - this.EncapsulatedObject.StartPointRight.Y); }
        }

        /// <summary>
        /// Gets the offset of map for left line
        /// </summary>
        [Browsable(false)]
        public double OffsetLeft
        {
            // The same rule holds for the left line: StartPoint.Y = 0.5 and StartPointLeft.Y = 2.0
            // give 1.5.
            get { return Math.Abs(this.EncapsulatedObject.StartPoint.Y - this.EncapsulatedObject.StartPointLeft.Y); }
        }

        /// <summary>
        /// Gets or sets relative start point (at y = 0) of map
        /// </summary>
        [LocalizedDescription("XGrid_SurfaceRelativeStartPointDescription")]
        [LocalizedDisplayName("XGrid_SurfaceRelativeStartPoint")] 
        [SortOrder(70)]
        [HelpID(0x1E83E020)]
        public VMSurfacePoint RelativeStartPoint { get; set; }

        #endregion

        #region Dispose

        public override void Dispose()
        {
            if (this.RelativeStartPoint != null)
            {
                // The handler is removed before the point is disposed, and the base is disposed
                // last, after everything this class added.
                this.RelativeStartPoint.PropertyChanged -= new PropertyChangedEventHandler(this.RelativeSurfacePoint_PropertyChanged);
                this.RelativeStartPoint.Dispose();
            }

            base.Dispose();
        }
       
        #endregion

        #region private methods

        private void RelativeSurfacePoint_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only X and Y are forwarded, under names prefixed with RelativeStartPoint; other
            // changes of the point are not passed on.
            if (e.PropertyName.Equals("X"))
            {
                this.FirePropertyChangedEvent("RelativeStartPoint.X");
            }

            if (e.PropertyName.Equals("Y"))            
            {
                this.FirePropertyChangedEvent("RelativeStartPoint.Y");
            }
        }

        #endregion
    }
}

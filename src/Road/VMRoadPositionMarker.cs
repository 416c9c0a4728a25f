using System;
using System.Linq;
using System.ComponentModel;
using System.IO;

using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using DevExpress.XtraEditors.DXErrorProvider;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Encapsulates one <see cref="RoadPositionMarker"/> element and provides a bunch of units, limits etc.
    /// </summary>
    [Serializable]
    public class VMRoadPositionMarker : VMPositionMarker, IDXDataErrorInfo
    {
        /// <summary>
        /// encapsulated object
        /// </summary>
        private RoadPositionMarker encapsulatedObject;

        /// <summary>
        /// Gets or sets the serialization helper
        /// </summary>
        private static IXmlDataContractSerializer SerializeHelper
        {
            // A new serializer is obtained from the factory on every access; nothing is cached
            // between calls.
            get { return FactoryManager.Instance.GetFactory<IXmlDataContractSerializerFactory>().Create(); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VMRoadPositionMarker"/> class.
        /// </summary>
        /// <param name="marker">encapsulated base point</param>
        public VMRoadPositionMarker(RoadPositionMarker marker)
            : base(marker)
        {
            this.encapsulatedObject = marker;

            // The model holds this handler, and with it this view model, until Dispose removes the
            // subscription.
            this.encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
        }

        #region properties

        /// <summary>
        /// Gets or sets the distance from road center line to the marker
        /// </summary>
        [LocalizedCategory("XGrid_Category_RelativePosition")]
        [LocalizedDescription("XGrid_RoadPositionMarker_DDescription")]
        [LocalizedDisplayName("XGrid_RoadPositionMarker_D")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(0x1E83E0A6)]
        public double D
        {
            get { return this.encapsulatedObject.D; }
            set { this.encapsulatedObject.D = value; }
        }

        /// <summary>
        /// Gets the encapsulated <see cref="RoadPositionMarker"/> object
        /// </summary>
        internal RoadPositionMarker EncapsulatedObject
        {
            get { return this.encapsulatedObject; }
        }

        /// <summary>
        /// Gets a value indicating whether the marker's position is within the road
        /// </summary>
        [Browsable(false)]
        public bool IsInRoad
        {
            // Both bounds are inclusive: with a road length of 100, S = 0 and S = 100 count as in
            // the road, while S = 100.01 does not. Road must be set on the marker.
            get { return ((this.encapsulatedObject.S >= 0) && (this.encapsulatedObject.S <= this.encapsulatedObject.Road.Length)); }
        }

        /// <summary>
        /// Gets or sets the distance along road from road start to the marker
        /// </summary>
        [LocalizedCategory("XGrid_Category_RelativePosition")]
        [LocalizedDescription("XGrid_RoadPositionMarker_SDescription")]
        [LocalizedDisplayName("XGrid_RoadPositionMarker_S")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")] 
        [HelpID(0x1E83E0A7)]
        public double S
        {
            get { return this.encapsulatedObject.S; }
            set { this.encapsulatedObject.S = value; }
        }

        #endregion

        #region serialization

        /// <summary>
        /// Deserialize from Memory Stream
        /// </summary>
        /// <param name="item">object to deserialize</param>
        /// <returns>generated VM</returns>
        public static VMRoadPositionMarker Deserialize(MemoryStream item)
        {
            RoadPositionMarker rpm = SerializeHelper.Deserialize<RoadPositionMarker>(item);
            // A null result from the serializer yields null instead of a view model.
            VMRoadPositionMarker retVal = rpm != null ? new VMRoadPositionMarker(rpm) : null;

            return retVal;
        }

        /// <summary>
        /// Serializes VMRoadPositionMarker items to Memory Stream
        /// </summary>
        /// <param name="item">items to serialize</param>
        /// <returns>Memory Stream containing the serialized object</returns>
        public static MemoryStream Serialize(VMRoadPositionMarker item)
        {
            // Only the wrapped model is written; nothing held by the view model itself goes into
            // the stream.
            return SerializeHelper.Serialize(item.EncapsulatedObject);
        }

        #endregion

        #region Dispose

        public override void Dispose()
        {
            if (this.encapsulatedObject != null)
            {
                // A fresh delegate over the same target and method compares equal, so this removes
                // the handler added in the constructor.
                this.encapsulatedObject.PropertyChanged -= new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
            }
            base.Dispose();
        }
       
        #endregion

        #region private methods

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);

            // A change of S or D moves the marker, so the absolute coordinates are announced as
            // changed as well.
            if (e.PropertyName.Equals("S") || e.PropertyName.Equals("D"))
            {
                FirePropertyChangedEvent("AbsoluteX");
                FirePropertyChangedEvent("AbsoluteY");
            }
        }

        #endregion

        #region IDXDataErrorInfo-Members

        /// <summary>
        /// inherited from the IDXDataErrorInfo interface
        /// </summary>
        public void GetError(ErrorInfo info)
        {
            // A marker outside the road is reported with type Information only, so the value is
            // flagged but not treated as an error.
            if (!this.IsInRoad)
            {
                info.ErrorText = Resources.Label_Marker_Incosistent;
                info.ErrorType = ErrorType.Information;
            }
        }

        /// <summary>
        /// inherited from the IDXDataErrorInfo interface
        /// </summary>
        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
            //used for single properties, no need for implementation
        }

        #endregion IDXDataErrorInfo-Members
    }
}

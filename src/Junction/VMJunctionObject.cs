/*
 * View model that exposes a road junction object to the property grid and converts it to and from
 * a MemoryStream. It wraps a JunctionObject, hides the inherited read-only absolute X/Y from the
 * grid, and offers writable absolute X/Y plus relative X/Y/Z routed to the object. Changes on the
 * object are relayed under their own name and also under the absolute names they affect, so
 * dependent rows refresh. The static Serialize and Deserialize go through an XML data-contract
 * serializer obtained from the core factory manager and work on the wrapped proxy object, not on
 * this view model.
 */
using System;
using System.ComponentModel;
using System.IO;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.Visualization.PropertyGrid.ContextMenu;
using ScenarioAccess = torneTec.ScenarioManagement.ScenarioAccess;
using RoadProxy = torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using CoreFactoryManager = torneTec.ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager;
using XmlSerializer = torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlDataContractSerializer;
using XmlSerializerFactory = torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlDataContractSerializerFactory;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    [Serializable]
    public class VMJunctionObject : VMRoadNetworkObject
    {
        #region Properties

        /// <summary>
        /// Each access asks the factory manager for the serializer factory and creates a new
        /// serializer; nothing is cached between calls.
        /// </summary>
        private static XmlSerializer SerializeHelper
        {
            get { return CoreFactoryManager.Instance.GetFactory<XmlSerializerFactory>().Create(); }
        }

        #endregion

        #region Fields

        private readonly RoadProxy.JunctionObject encapsulatedObject;

        #endregion

        #region Constructor

        public VMJunctionObject(RoadProxy.JunctionObject encapsulatedObject) : base(encapsulatedObject)
        {
            this.encapsulatedObject = encapsulatedObject;
            // Detached again in Dispose.
            this.encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        #endregion

        #region Overrides of VMRoadNetworkObject

        /// <summary>
        /// Hidden from the grid with the base value unchanged; WriteableAbsoluteX and
        /// WriteableAbsoluteY show the editable absolute position instead.
        /// </summary>
        [Browsable(false)]
        public override double AbsoluteX
        {
            get { return base.AbsoluteX; }
        }

        [Browsable(false)]
        public override double AbsoluteY
        {
            get { return base.AbsoluteY; }
        }

        #endregion

        #region Internals

        /// <summary>
        /// Internal accessor that Serialize uses to reach the wrapped proxy object.
        /// </summary>
        internal RoadProxy.JunctionObject EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        #endregion

        #region PublicProperties

        [LocalizedCategory("XGrid_Category_RelativePosition", -2)]
        [LocalizedDescription("XGrid_PointXDescription")]
        [LocalizedDisplayName("XGrid_PointX")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482402)]
        public double RelativeX
        {
            get { return encapsulatedObject.RelativeX; }
            set { encapsulatedObject.RelativeX = value; }
        }

        [LocalizedCategory("XGrid_Category_RelativePosition", -2)]
        [LocalizedDescription("XGrid_PointYDescription")]
        [LocalizedDisplayName("XGrid_PointY")]
        [SortOrder(40)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482403)]
        public double RelativeY
        {
            get { return encapsulatedObject.RelativeY; }
            set { encapsulatedObject.RelativeY = value; }
        }

        [LocalizedCategory("XGrid_Category_RelativePosition", -2)]
        [LocalizedDescription("XGrid_PointZDescription")]
        [LocalizedDisplayName("XGrid_PointZ")]
        [SortOrder(30)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482620)]
        public double RelativeZ
        {
            get { return encapsulatedObject.RelativeZ; }
            set { encapsulatedObject.RelativeZ = value; }
        }

        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_PointXDescription")]
        [LocalizedDisplayName("XGrid_PointX")]
        [SortOrder(60)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482639)]
        public double WriteableAbsoluteX
        {
            // Reads and writes the object's X directly; the resulting change event is reported
            // under AbsoluteX and AbsoluteZ as well.
            get { return encapsulatedObject.X; }
            set { encapsulatedObject.X = value; }
        }

        [LocalizedCategory("XGrid_Category_AbsolutePosition", -1)]
        [LocalizedDescription("XGrid_PointYDescription")]
        [LocalizedDisplayName("XGrid_PointY")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482640)]
        public double WriteableAbsoluteY
        {
            get { return encapsulatedObject.Y; }
            set { encapsulatedObject.Y = value; }
        }

        #endregion

        #region Public

        /// <summary>
        /// Reads a JunctionObject from the stream and wraps it in a new view model, which
        /// subscribes to the object's events, so the caller owns the result and must Dispose it.
        /// </summary>
        public static VMJunctionObject Deserialize(MemoryStream item)
        {
            RoadProxy.JunctionObject temp = SerializeHelper.Deserialize<RoadProxy.JunctionObject>(item);

            return new VMJunctionObject(temp);
        }

        /// <summary>
        /// Only the wrapped proxy object is written; item must be non-null because its
        /// EncapsulatedObject is read without a check.
        /// </summary>
        public static MemoryStream Serialize(VMJunctionObject item)
        {
            return SerializeHelper.Serialize(item.EncapsulatedObject);
        }

        #endregion

        #region Overrides of VMElement

        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        #endregion

        #region Protected Overrides of VMRoadNetworkObject

        /// <summary>
        /// Absolute coordinates, both writable absolute rows and the three angles return before
        /// base runs. StreamId is handled the same way only when Dynamic is false; for example,
        /// with Dynamic true, the StreamId row reaches base as every other name does.
        /// </summary>
        protected override void ModifyContextMenuItems(CustomContextMenuItems items, string propertyName)
        {
            if (propertyName?.Equals("AbsoluteX") == true ||
                propertyName?.Equals("AbsoluteY") == true ||
                propertyName?.Equals("WriteableAbsoluteX") == true ||
                propertyName?.Equals("WriteableAbsoluteY") == true ||
                propertyName?.Equals("AbsoluteZ") == true ||
                propertyName?.Equals("AngleX") == true ||
                propertyName?.Equals("AngleY") == true ||
                propertyName?.Equals("AngleZ") == true ||
                (propertyName?.Equals("StreamId") == true && !Dynamic))
                return;
            base.ModifyContextMenuItems(items, propertyName);
        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// The original name is always sent first. For example, setting RelativeY sends RelativeY,
        /// then AbsoluteY, WriteableAbsoluteY and AbsoluteZ; a change of X or Y also reports
        /// AbsoluteZ, while Z or RelativeZ only adds AbsoluteZ.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            if (e.PropertyName.Equals("RelativeX") || e.PropertyName.Equals("X"))
            {
                FirePropertyChangedEvent("AbsoluteX");
                FirePropertyChangedEvent("WriteableAbsoluteX");
                FirePropertyChangedEvent("AbsoluteZ");
            }

            if (e.PropertyName.Equals("RelativeY") || e.PropertyName.Equals("Y"))
            {
                FirePropertyChangedEvent("AbsoluteY");
                FirePropertyChangedEvent("WriteableAbsoluteY");
                FirePropertyChangedEvent("AbsoluteZ");
            }

            if (e.PropertyName.Equals("RelativeZ") || e.PropertyName.Equals("Z"))
            {
                FirePropertyChangedEvent("AbsoluteZ");
            }
        }

        #endregion
    }
}

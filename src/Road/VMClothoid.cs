using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;

using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization.PropertyGrid;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// View Model of a clothoid segment.
    /// </summary>
    [Serializable]
    public class VMClothoid : VMSegment
    {
        #region Private Fields

        private Clothoid encapsulatedObject;

        #endregion

        #region Public Properties

        #region Encapsulated Object Property Mapping

        #region Index Override

        /// <inheritdoc/>
        public override int Index
        {
            get
            {
                // The cast binds to the Index declared on AppendableItem. Length and S use the
                // same pattern, and Name goes through NamedElement.
                return ((global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.AppendableItem)this.encapsulatedObject).Index;
            }
        }

        #endregion

        #region LocalizedCategory(XGrid_Category_Segment)

        /// <summary>
        /// <para>de: Links</para>
        /// <para>en: Provides an indication whether the segment is an infinite clothoid or not</para>/// 
        /// </summary>   
        [LocalizedCategory("XGrid_Category_Segment")]
        [LocalizedDescription("XGrid_SegmentClothoidIsInfiniteDescription")]
        [LocalizedDisplayName("XGrid_SegmentClothoidIsInfinite")]
        [SortOrder(40)]
        [Visualization.HelpID(528482438)]
        public bool IsInfinite
        {
            // A change here raises both the named event and an object-wide change; see the
            // handler.
            get { return this.encapsulatedObject.IsInfinite; }
            set { this.encapsulatedObject.IsInfinite = value; }
        }

        #endregion

        #region Length Override

        /// <summary>
        /// <para>de: Length Override</para>
        /// <para>en: Defines the length of the clothoid.</para>
        /// <para>Unit: m</para>
        /// </summary>
        /// <inheritdoc cref="VMSegment.Length"/>
        public override double Length
        {
            get
            {
                return ((global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.AppendableItem)this.encapsulatedObject).Length;
            }
            set
            {
                ((global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.AppendableItem)this.encapsulatedObject).Length = value;
            }
        }

        #endregion

        #region Name Override

        /// <summary>
        /// <para>de: Name Override</para>
        /// <para>en: Defines the name of the clothoid.</para>
        /// </summary>
        /// <inheritdoc cref="VMSegment.Name"/>
        public override string Name
        {
            get
            {
                return ((global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.NamedElement)this.encapsulatedObject).Name;
            }
            set
            {
                ((global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.NamedElement)this.encapsulatedObject).Name = value;
            }
        }

        #endregion

        #region LocalizedCategory(XGrid_Category_Segment)

        /// <summary>
        /// <para>de: Links</para>
        /// <para>en: Defines the radius of the clothoid.</para>
        /// <para>Unit: m</para>
        /// </summary>   
        [DependencyInvokeBinding("IsInfinite", false)]
        [LocalizedCategory("XGrid_Category_Segment")]
        [LocalizedDescription("XGrid_SegmentRadiusDescription")]
        [LocalizedDisplayName("XGrid_SegmentRadius")]
        [SortOrder(50)]
        [StringFormat("{0:0.##}")]
        [Unit("m")]
        [Visualization.HelpID(528482439)]
        public double Radius
        {
            // The attribute ties Radius to IsInfinite being false. That is why an IsInfinite
            // change raises an object-wide change, so views re-evaluate this binding.
            get { return this.encapsulatedObject.Radius; }
            set { this.encapsulatedObject.Radius = value; }
        }

        #endregion

        #region S Override

        /// <summary>
        /// <para>de: S Override</para>
        /// <para>en: The position of the segment within the road, for a specific lane, measured along the reference line.</para>
        /// <para>Unit: m</para>
        /// </summary>
        /// <inheritdoc cref="VMSegment.S"/>
        public override double S
        {
            get
            {
                return ((global::torneTec.ScenarioManagement.ScenarioAccess.Data.Road.AppendableItem)this.encapsulatedObject).S;
            }
        }

        #endregion

        #region Type Override

        /// <summary>
        /// <para>de: Type Override</para>
        /// <para>en: Defines the type of the segment.</para>
        /// </summary>
        /// <inheritdoc cref="VMSegment.Type"/>
        public override SegmentTypes Type
        {
            get
            {
                return SegmentTypes.Clothoid;
            }
            // Writes are ignored; the type is fixed to Clothoid.
            set
            {
            }
        }

        #endregion

        #region TypeForXGrid Override

        /// <summary>
        /// <para>de: TypeForXGrid Override</para>
        /// <para>en: Defines the type of the segment as string for XGrid.</para>
        /// </summary>
        /// <inheritdoc cref="VMSegment.TypeForXGrid"/>
        public override SegmentTypes TypeForXGrid
        {
            get
            {
                return SegmentTypes.Clothoid;
            }
        }

        #endregion

        #endregion

        #endregion

        #region Constructors and Destructors

        /// <inheritdoc cref="VMSegment(Segment)"/>
        public VMClothoid(Clothoid clothoid) : base(clothoid)
        {
            encapsulatedObject = clothoid;
            // Detached in Dispose. Until then the model keeps this view model reachable through
            // the handler.
            encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
        }

        #endregion

        #region Methods

        internal override Segment EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        /// <summary>
        /// Creates a new view model that encapsulates a newly instantiated segment.
        /// </summary>
        public static VMClothoid Create()
        {
            // The new Clothoid keeps the initial values set by its own constructor; this view
            // model sets nothing.
            Clothoid encapsulatedObject = new Clothoid();
            return new VMClothoid(encapsulatedObject);
        }

        /// <inheritdoc/>
        public override void Dispose()
        {
            if (encapsulatedObject != null)
            {
                // Removing a handler that is not attached does nothing, so a repeated Dispose is
                // harmless.
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        /// <summary>
        /// Every model change is forwarded under its own name. IsInfinite additionally raises an
        /// object-wide change, because whether Radius applies depends on it. PropertyName must be
        /// non-null, because Equals is called on it.
        /// </summary>
        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
            if (e.PropertyName.Equals("IsInfinite"))
            {
                FireObjectChangedEvent();
            }
        }

        #endregion
    }
}

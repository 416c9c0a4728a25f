/*
 * Exposes a road line connector's spacing settings (distance, color, texture and texture margin)
 * as editable grid properties by passing reads and writes straight through to the wrapped
 * connector. Change events raised by the connector are re-raised under the same property name, so
 * views bound to this wrapper update when the model changes. The texture is edited through one
 * shared image selector whose selection is copied to and from the connector's enum value. Dispose
 * must be called to detach the event subscription.
 */
using System;
using System.ComponentModel;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using System.Drawing;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class VMLineSpacing : VMPropertyReferenceContainer
    {
        #region Members
        private ScenarioManagement.ScenarioAccess.Data.Road.LineConnector encapsulatedObject;
        /// <summary>
        /// Kept for the wrapper's lifetime and handed out by LineDistanceTexture, so every read
        /// returns this same instance.
        /// </summary>
        private VMImageSelector textureSelector = new VMImageSelector();
        #endregion

        #region Constructors
        public VMLineSpacing(ScenarioManagement.ScenarioAccess.Data.Road.LineConnector encapsulatedObject)
            : base(encapsulatedObject)
        {
            this.encapsulatedObject = encapsulatedObject;
            // A null connector throws here. The subscription is removed again in Dispose.
            this.encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;

            InitializeTextureSelector();
            // Pairs this wrapper's LineDistanceTextureMargin property with the connector's Margin
            // property, whose names differ.
            ExtendMapping("LineDistanceTextureMargin", "Margin", this.encapsulatedObject);
        }
        #endregion

        #region Properties
        internal ScenarioManagement.ScenarioAccess.Data.Road.LineConnector EncapsulatedObject
        {
            get { return encapsulatedObject; }
        }

        [Browsable(false)]
        public SolidLine SpacingLine
        {
            get
            {
                // The 'as' cast yields null when the connector's spacing line is not a SolidLine.
                return encapsulatedObject.SpacingLine as SolidLine;
            }
        }

        [LocalizedDescription("XGrid_LineSpacingLineDistanceDescription")]
        [LocalizedDisplayName("XGrid_LineSpacingLineDistance")]
        [SortOrder(100)]
        [StringFormatAttribute("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482710)]
        public double LineDistance
        {
            get
            {
                return encapsulatedObject.LineDistance;
            }
            set
            {
                encapsulatedObject.LineDistance = value;
            }
        }

        [LocalizedDescription("XGrid_LineSpacingLineDistanceColorDescription")]
        [LocalizedDisplayName("XGrid_LineSpacingLineDistanceColor")]
        [SortOrder(70)]
        [AlphaChannelSupported]
        [HelpID(528482711)]
        public Color LineDistanceColor
        {
            get
            {
                return encapsulatedObject.LineDistanceColor;
            }
            set
            {
                encapsulatedObject.LineDistanceColor = value;
            }
        }

        [LocalizedDescription("XGrid_LineSpacingLineDistanceTextureDescription")]
        [LocalizedDisplayName("XGrid_LineSpacingLineDistanceTexture")]
        [SortOrder(90)]
        [HelpID(528482712)]
        public VMImageSelector LineDistanceTexture
        {
            get
            {
                // Overwrites the selector's selection with the model value on each read, so the
                // connector stays the source of the shown texture.
                textureSelector.SelectedItem = (int)encapsulatedObject.LineDistanceTexture;
                return textureSelector;
            }
            set
            {
                // Uses the shared selector's current SelectedItem, not the passed value, and casts
                // that integer back to the enum.
                encapsulatedObject.LineDistanceTexture = (LineDistanceTextureTypes)textureSelector.SelectedItem;
            }
        }

        [LocalizedDescription("XGrid_LineSpacingLineDistanceTextureMarginDescription")]
        [LocalizedDisplayName("XGrid_LineSpacingLineDistanceTextureMargin")]
        [SortOrder(80)]
        [StringFormatAttribute("{0:0.##}")]
        [Unit("m")]
        [HelpID(528482713)]
        public double LineDistanceTextureMargin
        {
            get
            {
                return encapsulatedObject.Margin;
            }
            set
            {
                encapsulatedObject.Margin = value;
            }
        }
        #endregion

        #region Methods
        public override void Dispose()
        {
            // The selector is disposed first, then the handler is detached so the connector no
            // longer calls into this disposed wrapper.
            textureSelector?.Dispose();

            if (encapsulatedObject is not null)
            {
                encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }
            base.Dispose();
        }

        void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes the connector's property name through unchanged.
            FirePropertyChangedEvent(e.PropertyName);
        }

        private void InitializeTextureSelector()
        {
            // Requires encapsulatedObject to be assigned already, which is why the constructor
            // sets the field before this call.
            textureSelector.SelectedItem = (int)encapsulatedObject.LineDistanceTexture;
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.LineSpacing));
        }
        #endregion
    }
}

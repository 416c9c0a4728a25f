/*
 * Wraps a junction texture map as a surface entry for the property grid, passing name, size and
 * texture through to the data map and raising its changes under the same property names. One
 * VMImageSelector, filled with four image groups at construction, represents the texture in the
 * grid. Each read of Texture syncs the selector's selection from the data map's TextureType, and
 * each write stores the selection back. FilterModify moves the start point properties into the
 * texture map category, and Dispose releases the selector and the change subscription.
 */
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.Visualization;
using System;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
    [Serializable]
    public class VMJunctionTextureMap : VMJunctionSurface
    {
        /// <summary>
        /// Kept with its concrete type so Texture can be reached directly; the base-typed
        /// EncapsulatedObject override returns this same object.
        /// </summary>
        private TextureMap<JunctionMapPoint> encapsulatedObject;
        /// <summary>
        /// One selector per wrapper, reused by every read of Texture and disposed with the wrapper.
        /// </summary>
        private VMImageSelector textureSelector = new VMImageSelector();

        /// <summary>
        /// The base constructor runs first, then the field is set. InitializeTextureSelector must
        /// follow that assignment because it reads the map's current texture.
        /// </summary>
        public VMJunctionTextureMap(TextureMap<JunctionMapPoint> textureMap)
            : base(textureMap)
        {
            encapsulatedObject = textureMap;
            ((Element)encapsulatedObject).PropertyChanged += EncapsulatedObject_PropertyChanged;

            InitializeTextureSelector();
        }

        #region Public Properties

        internal override Map<JunctionMapPoint> EncapsulatedObject
        {
            get
            {
                return encapsulatedObject;
            }
        }

        public override string Group
        {
            get { return Resources.Label_SurfaceGroup_Texture; }
        }

        [LocalizedCategory("XGrid_TextureMapCategory")]
        [ReadOnly(false)]
        [HelpID(528482797)]
        public override double Length
        {
            // Length and Width go through the map's RegionMap view, and ReadOnly(false) keeps both
            // editable in the grid.
            get { return ((RegionMap<JunctionMapPoint>)encapsulatedObject).Length; }
            set { ((RegionMap<JunctionMapPoint>)encapsulatedObject).Length = value; }
        }

        public override string MapType
        {
            get { return Resources.Surface_Type_TextureMap; }
        }

        [LocalizedCategory("XGrid_TextureMapCategory")]
        [HelpID(503316499)]
        public override string Name
        {
            get { return ((NamedElement)encapsulatedObject).Name; }
            set { ((NamedElement)encapsulatedObject).Name = value; }
        }

        [LocalizedCategory("XGrid_TextureMapCategory")]
        [LocalizedDescription("XGrid_TextureMapTextureDescription")]
        [LocalizedDisplayName("XGrid_TextureMapTexture")]
        [ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.AllowAliasSupport(true)]
        [HelpID(528482623)]
        public VMImageSelector Texture
        {
            get
            {
                // Refreshes the shared selector from the data map before returning it, so the grid
                // sees the current texture even if it changed elsewhere. The setter stores the
                // selector's current selection as the TextureType.
                textureSelector.SelectedItem = (int)encapsulatedObject.Texture;
                return textureSelector;
            }
            set { encapsulatedObject.Texture = (TextureType)textureSelector.SelectedItem; }
        }

        [LocalizedCategory("XGrid_TextureMapCategory")]
        [HelpID(528482798)]
        public override MapTypes Type
        {
            // Fixed value: every wrapper of this class reports MapTypes.Texture.
            get { return MapTypes.Texture; }
        }

        [LocalizedCategory("XGrid_TextureMapCategory")]
        [ReadOnly(false)]
        [HelpID(528482799)]
        public override double Width
        {
            get { return ((RegionMap<JunctionMapPoint>)encapsulatedObject).Width; }
            set { ((RegionMap<JunctionMapPoint>)encapsulatedObject).Width = value; }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Builds a new TextureMap with its default settings and wraps it.
        /// </summary>
        public static VMJunctionTextureMap Create()
        {
            TextureMap<JunctionMapPoint> textureMap = new TextureMap<JunctionMapPoint>();
            return new VMJunctionTextureMap(textureMap);
        }

        public override void Dispose()
        {
            if (textureSelector != null)
            {
                textureSelector.Dispose();
            }

            if (encapsulatedObject != null)
            {
                ((Element)encapsulatedObject).PropertyChanged -= EncapsulatedObject_PropertyChanged;
            }

            base.Dispose();
        }

        private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            FirePropertyChangedEvent(e.PropertyName);
        }

        /// <summary>
        /// A null descriptor passes through unchanged. The two start point properties are wrapped
        /// with the texture map category so they are grouped with this class's other properties,
        /// and all other properties go to the base filter.
        /// </summary>
        protected override PropertyDescriptor FilterModify(PropertyDescriptor originalPropertydescriptor)
        {
            if (originalPropertydescriptor == null)
            {
                return originalPropertydescriptor;
            }

            if (originalPropertydescriptor.Name.Equals("AbsoluteStartPoint") ||
                originalPropertydescriptor.Name.Equals("RelativeStartPoint"))
            {
                AddAttributePropertyDescriptor result = new AddAttributePropertyDescriptor(originalPropertydescriptor);
                result.AddAttribute(new LocalizedCategoryAttribute("XGrid_TextureMapCategory"));
                return result;
            }

            return base.FilterModify(originalPropertydescriptor);
        }

        /// <summary>
        /// Reports the data map's runtime type instead of this wrapper's, so callers that branch on
        /// GetType see TextureMap&lt;JunctionMapPoint&gt;.
        /// </summary>
        public override Type GetType()
        {
            return encapsulatedObject.GetType();
        }

        /// <summary>
        /// Sets the selection from the texture's integer value, then adds the Arrows, Misc,
        /// Markings and Traits groups in that order.
        /// </summary>
        private void InitializeTextureSelector()
        {
            textureSelector.SelectedItem = (int)encapsulatedObject.Texture;
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Arrows));
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Misc));
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Markings));
            textureSelector.ImageGroups.Add(ImageGroupProvider.Instance.GetImageGroup(ImageGroups.Traits));
        }

        #endregion Public Methods
    }
}

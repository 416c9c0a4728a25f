/*
 * Builds and caches lists of enum-keyed images, taken from texture-atlas resources, for the
 * property grid. A caller asks the singleton for a group by its ImageGroups value. On the first
 * request the provider cuts the needed cells out of the atlases and records each image with its
 * enum value, title and tiling flag. It then stores the group, so later requests return the same
 * ImageGroup object. The order of each list follows the order of the AddNewImage calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;

namespace torneTec.QuaraRia.RoadGenerator.GUI.XGrid
{
    /// <summary>
    /// A named, ordered list of images, each tied to one enum value.
    /// </summary>
    [Serializable]
    public class ImageGroup
    {
        internal string GroupName
        {
            get { return m_GroupName; }
            set { m_GroupName = value; }
        }

        internal IList<SingleImage> Images
        {
            get { return m_Images; }
        }

        /// <summary>
        /// EnumItem is unboxed to int, so it must be an enum whose underlying type is int, or the
        /// cast throws; a null item is skipped without error. A null Image is allowed and is used
        /// for the "none" and undefined entries. Without a title the enum member name, such as
        /// DOTTED, becomes the title.
        /// </summary>
        internal void AddNewImage(object EnumItem, Image Image, bool IsTiled = false, string ImageTitle = "")
        {
            if (EnumItem != null)
            {
                Images.Add(new SingleImage
                {
                    EnumValue = (int)EnumItem,
                    Image = Image,
                    Title = string.IsNullOrEmpty(ImageTitle) ? EnumItem.ToString() : ImageTitle,
                    IsTiled = IsTiled,
                });
            }
        }

        /// <summary>
        /// Created with the group and exposed without a setter, so callers change its contents but
        /// cannot replace the list.
        /// </summary>
        private IList<SingleImage> m_Images = new List<SingleImage>();
        private string m_GroupName = string.Empty;
    }

    public class ImageGroupProvider
    {
        private static ImageGroupProvider instance;

        /// <summary>
        /// Cache of groups already built, one per ImageGroups value.
        /// </summary>
        private Dictionary<ImageGroups, ImageGroup> imageGroups;

        private ImageGroupProvider()
        {
            imageGroups = new Dictionary<ImageGroups, ImageGroup>();
        }


        /// <summary>
        /// All four atlas helpers are created on every call, whatever group is requested; GetImage
        /// picks one cell of an atlas by two indices.
        /// </summary>
        private void InitializeImageGroup(ImageGroups Type)
        {
            ImageGroup imageGroup = new ImageGroup();
            TextureAtlasHelper TAH_Arrows = new TextureAtlasHelper(Resources.IMG_Pfeile, 16);
            TextureAtlasHelper TAH_Traits = new TextureAtlasHelper(Resources.IMG_Merkmale, 16);
            TextureAtlasHelper TAH_Symbols = new TextureAtlasHelper(Resources.IMG_Symbole, 16);
            TextureAtlasHelper TAH_Surface = new TextureAtlasHelper(Resources.IMG_Oberflaechen, 16);

            // An ImageGroups value with no case here still gets an empty group, which is cached
            // like any other.
            switch (Type)
            {
                case ImageGroups.LineSpacing:
                    imageGroup.AddNewImage(LineDistanceTextureTypes.NONE, null);
                    imageGroup.AddNewImage(LineDistanceTextureTypes.DOTTED, TAH_Symbols.GetImage(3, 0), IsTiled: true);
                    break;

                case ImageGroups.Arrows:
                    imageGroup.AddNewImage(TextureType.UNDEFINED, null);
                    imageGroup.AddNewImage(TextureType.ARROW_TURN_LEFT_RIGHT, TAH_Arrows.GetImage(1, 0));
                    imageGroup.AddNewImage(TextureType.ARROW_U_TURN_DXO, TAH_Arrows.GetImage(3, 0));
                    imageGroup.AddNewImage(TextureType.ARROW_STRAIGHT_AHEAD, TAH_Arrows.GetImage(0, 0));
                    imageGroup.AddNewImage(TextureType.ARROW_STRAIGHT_AHEAD_LEFT, TAH_Arrows.GetImage(0, 1));
                    imageGroup.AddNewImage(TextureType.ARROW_STRAIGHT_AHEAD_RIGHT, TAH_Arrows.GetImage(2, 0));
                    break;

                case ImageGroups.Traits:
                    imageGroup.AddNewImage(TextureType.TRAIT_CROSSING, TAH_Traits.GetImage(0, 0));
                    imageGroup.AddNewImage(TextureType.TRAIT_MOVING_ZEBRA_CROSSING, TAH_Traits.GetImage(1, 0));

                    imageGroup.AddNewImage(TextureType.TRAIT_MULTIPLE_CONTINUOUS_LANE_MARKING_THREE, TAH_Traits.GetImage(0, 1));
                    imageGroup.AddNewImage(TextureType.TRAIT_MULTIPLE_CONTINUOUS_LANE_MARKING_FOUR, TAH_Traits.GetImage(0, 2));
                    imageGroup.AddNewImage(TextureType.TRAIT_ZEBRA_CROSSING, TAH_Traits.GetImage(0, 3));

                    imageGroup.AddNewImage(TextureType.TRAIT_DOTTED_ADVANCEMENT_WARNING, TAH_Traits.GetImage(1, 3));
                    imageGroup.AddNewImage(TextureType.TRAIT_DOTTED_ADVANCEMENT_INFORMATION, TAH_Traits.GetImage(2, 3));
                    break;

                case ImageGroups.Markings:
                    imageGroup.AddNewImage(TextureType.TRAFFIC_SIGN_CROSSROAD, TAH_Symbols.GetImage(0, 3));
                    imageGroup.AddNewImage(TextureType.TRAFFIC_SIGN_RAILWAY, TAH_Symbols.GetImage(0, 1));
                    imageGroup.AddNewImage(TextureType.TRAFFIC_SIGN_CONSTRUCTION_SITE, TAH_Symbols.GetImage(3, 1));
                    imageGroup.AddNewImage(TextureType.TRAFFIC_SIGN_DITCH_CURVE_LEFT, TAH_Symbols.GetImage(3, 3));
                    imageGroup.AddNewImage(TextureType.TRAFFIC_SIGN_DITCH_CURVE_RIGHT, TAH_Symbols.GetImage(2, 3));
                    imageGroup.AddNewImage(TextureType.TRAFFIC_SIGN_OPPOSING_LANE, TAH_Symbols.GetImage(0, 2));
                    break;

                case ImageGroups.Misc:
                    imageGroup.AddNewImage(TextureType.ROAD_SURFACE, TAH_Symbols.GetImage(1, 0));
                    imageGroup.AddNewImage(TextureType.MULTIPLE_WHITE_BLOCK, TAH_Symbols.GetImage(2, 0), IsTiled: true);
                    imageGroup.AddNewImage(TextureType.WHITE_BLOCK, TAH_Symbols.GetImage(3, 0), IsTiled: true);
                    break;

                case ImageGroups.FrictionMap:
                    imageGroup.AddNewImage(FrictionMapTextureType.UNDEFINED, null);
                    imageGroup.AddNewImage(FrictionMapTextureType.SNOW, TAH_Traits.GetImage(2, 2), IsTiled: true);
                    imageGroup.AddNewImage(FrictionMapTextureType.ICE, TAH_Traits.GetImage(3, 0));
                    imageGroup.AddNewImage(FrictionMapTextureType.WATER, TAH_Traits.GetImage(0, 2));
                    break;

                case ImageGroups.Sidewalk:
                    imageGroup.AddNewImage(ESSideWalkTextureTypes.CONCRETE, TAH_Surface.GetImage(1, 0), IsTiled: true);
                    imageGroup.AddNewImage(ESSideWalkTextureTypes.COBBLESTONE, TAH_Surface.GetImage(2, 0), IsTiled: true);
                    imageGroup.AddNewImage(ESSideWalkTextureTypes.WOOD, TAH_Surface.GetImage(3, 0), IsTiled: true);
                    imageGroup.AddNewImage(ESSideWalkTextureTypes.PAVER, TAH_Surface.GetImage(0, 1), IsTiled: true);
                    imageGroup.AddNewImage(ESSideWalkTextureTypes.DUNE, TAH_Surface.GetImage(1, 1), IsTiled: true);
                    imageGroup.AddNewImage(ESSideWalkTextureTypes.BRICK, TAH_Surface.GetImage(2, 1), IsTiled: true);
                    break;
            }

            // Add throws on a duplicate key; GetImageGroup only calls this method when the key is
            // absent.
            imageGroups.Add(Type, imageGroup);

            // The helpers are disposed only after every image for the group has been taken from
            // them.
            TAH_Arrows.Dispose();
            TAH_Symbols.Dispose();
            TAH_Traits.Dispose();
            TAH_Surface.Dispose();
        }

        /// <summary>
        /// Creates the single provider lazily with a plain null check and no locking.
        /// </summary>
        public static ImageGroupProvider Instance
        {
            get
            {
                if (instance == null)
                    instance = new ImageGroupProvider();

                return instance;
            }
        }

        /// <summary>
        /// The first request for a type builds and caches its group. Later requests return the
        /// cached object, so any change made to it is seen by every caller.
        /// </summary>
        public ImageGroup GetImageGroup(ImageGroups Type)
        {
            if (!imageGroups.ContainsKey(Type))
            {
                InitializeImageGroup(Type);
            }

            return imageGroups[Type];
        }
    }
}

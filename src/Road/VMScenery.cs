using System;
using System.ComponentModel;
using System.IO;
using torneTec.Visualization;
using torneTec.Visualization.PropertyGrid;
using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using Interfaces = torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// View model class of Scenery
    /// </summary>
    [Serializable]
    public abstract class VMScenery : VMAppendableItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VMScenery"/> class.
        /// </summary>
        /// <param name="scenery">The scenery to encapsulate.</param>
        public VMScenery(EnvironmentSection scenery)
            : base(scenery) 
        {
            // Set before ExtendMapping, which is given this property as its target.
            EncapsulatedObject = scenery;

            // Add mapping
            this.ExtendMapping(nameof(SideSelectionType), nameof(EnvironmentSection.SideSelection), this.EncapsulatedObject);
        }

        /// <summary>
        /// Gets the encapsulated Scenery.
        /// </summary>
        /// <value>
        /// The encapsulated Scenery.
        /// </value>
        internal EnvironmentSection EncapsulatedObject { get; private set; }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_ScenerySectionIndexDescription")]
        [LocalizedDisplayName("XGrid_ScenerySectionIndex")]
        [SortOrder(80)]
        [HelpID(528482373)]
        public override int Index
        {
            // Read-only here: the position comes from the data object and cannot be edited in the
            // grid.
            get { return EncapsulatedObject.Index; }
        }

        /// <summary> 
        /// Gets a value indicating whether this section is endsection. 
        /// </summary> 
        /// <value> 
        /// <c>true</c> if this instance is endsection; otherwise, <c>false</c>. 
        /// </value> 
        [Browsable(false)]
        public bool IsEndsection
        {
            get
            {
                // The end-section state is one bit of the data object's InternalFlags, and the
                // other flags do not affect it.
                return EncapsulatedObject.InternalFlags.HasFlag(Interfaces.AdditionalFlags.IsEndSection);
            }
        }

        /// <summary>
        /// Gets or sets the length in m.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_AppenableItemLengthDescription")]
        [LocalizedDisplayName("XGrid_AppenableItemLength")]
        [RangeCheck(-1e6, 1e6)] 
        [SortOrder(60)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("m")]
        [HelpID(528482374)]
        public override double Length
        {
            // SortOrder values set the grid order within the category: Margin 50,
            // SideSelectionType 55, SpeedLimit 56, Length 60, S 70, Index 80, Type 90, Name 100.
            get { return EncapsulatedObject.Length; }
            // The grid's RangeCheck keeps edits between -1e6 and 1e6 m, and the value is written
            // to the data object without further checks.
            set { EncapsulatedObject.Length = value; }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_ScenerySectionNameDescription")]
        [LocalizedDisplayName("XGrid_ScenerySectionName")]
        [SortOrder(100)]
        [HelpID(528482376)]
        public override string Name
        {
            get { return EncapsulatedObject.Name; }
            set
            {
                EncapsulatedObject.Name = value;
            }
        }

        /// <summary>
        /// Gets the margin in meter.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_ScenerySectionMarginDescription")]
        [LocalizedDisplayName("XGrid_ScenerySectionMargin")]
        [SortOrder(50)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("m")]
        [HelpID(528482375)]
        public abstract double Margin { get; set; }

        /// <summary>
        /// Gets the s.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_AppenableItemStartDescription")]
        [LocalizedDisplayName("XGrid_AppenableItemStart")]
        [SortOrder(70)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("m")]
        [HelpID(528482377)]
        public override double S { get { return EncapsulatedObject.S; } }

        /// <summary>
        /// Gets the show information.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionCategory")]
        [LocalizedDescription("XGrid_ScenerySectionShowInformationDescription")]
        [LocalizedDisplayName("XGrid_ScenerySectionShowInformation")]
        [HelpID(528482378)]
        public abstract VMInformationImage ShowInformation { get; }

        /// <summary>
        /// Gets or sets the side selection.
        /// </summary>
        /// <value>
        /// The side selection.
        /// </value>
        [LocalizedCategory("XGrid_ScenerySectionCategory")]
        [LocalizedDescription("XGrid_SideSelectionTypeDescription")]
        [LocalizedDisplayName("XGrid_SideSelectionType")]
        [SortOrder(55)]
        [HelpID(528482379)]
        public virtual Interfaces.ESSideSelectionTypes SideSelectionType
        {
            // The view-model name SideSelectionType differs from the data name SideSelection,
            // which is why the constructor pairs the two names through ExtendMapping.
            get { return EncapsulatedObject.SideSelection; }
            set { EncapsulatedObject.SideSelection = value; }
        }

        /// <summary>
        /// Gets or sets the speed limit in km/h.
        /// </summary>
        [LocalizedCategory("XGrid_ScenerySectionCategory")]
        [LocalizedDescription("XGrid_SpeedLimitDescription")]
        [LocalizedDisplayName("XGrid_SpeedLimit")]
        [SortOrder(56)]
        [StringFormatAttribute("{0:0.##}")]
        [UnitAttribute("km/h")]
        [HelpID(528482380)]
        public int SpeedLimit
        {
            // The cast means the grid shows and edits the speed limit as whole km/h.
            get { return (int)EncapsulatedObject.SpeedLimit; }
            set { EncapsulatedObject.SpeedLimit = value; }
        }

        /// <summary>
        /// Gets or sets the type of the scenery.
        /// </summary>
        /// <value>
        /// The type of the scenery.
        /// </value>
        [Browsable(false)]
        public abstract SceneryTypes Type { get; set; }

        /// <summary>
        /// Gets the type of the scenery.
        /// </summary>
        /// <value>
        /// The type of the scenery.
        /// </value>
        [LocalizedCategory("XGrid_ScenerySectionCategory", 50)]
        [LocalizedDescription("XGrid_ScenerySectionTypeDescription")]
        [LocalizedDisplayName("XGrid_ScenerySectionType")]
        [ReadOnly(true)]
        [SortOrder(90)]
        [HelpID(528482381)]
        public abstract SceneryTypes TypeForXGrid { get; }

        /// <summary>
        /// Gets the serializer used for sceneries.
        /// </summary>
        private static ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlDataContractSerializer SerializeHelper
        {
            get
            {
                // Each access asks the factory for a new serializer, so no serializer instance is
                // shared between calls.
                return ScenarioManagement.ScenarioAccess.Data.Core.FactoryManager.FactoryManager.Instance.GetFactory<ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces.IXmlDataContractSerializerFactory>().Create();
            }
        }

        /// <summary>
        /// Deserializes the specified memory stream and create the appropriate view model.
        /// The model read from the stream is encapsulated in the view model.
        /// </summary>
        /// <param name="item">The stream describing the model.</param>
        /// <returns>The view model encapsulating the deserialized scenery.</returns>
        public static VMScenery Deserialize(MemoryStream item)
        {
            // The view model type is chosen from the Type stored in the deserialized data, not
            // from the runtime class of the object.
            EnvironmentSection encap = SerializeHelper.Deserialize<EnvironmentSection>(item);

            // Create the VM
            switch (encap.Type)
            {
                case Interfaces.EnvironmentSectionTypes.Batter:
                    // With "as", a section whose runtime class does not match its Type reaches the
                    // constructor as null.
                    return new VMESBatter(encap as ESBatter);
                case Interfaces.EnvironmentSectionTypes.Alley:
                    return new VMESAlley(encap as ESPredefinedAlley);
                case Interfaces.EnvironmentSectionTypes.CountryRoad:
                    return new VMESCountryRoad(encap as ESPredefinedCountryRoad);
                case Interfaces.EnvironmentSectionTypes.Highway:
                    return new VMESHighway(encap as ESPredefinedHighway);
                case Interfaces.EnvironmentSectionTypes.Settlement:
                    return new VMESCity(encap as ESPredefinedSettlement);
                default:
                    // Every type not listed above, Bridge included, gets a bridge view model.
                    return new VMESBridge(encap as ESBridge);
            }
        }

        /// <summary>
        /// Serializes the specified scenery.
        /// </summary>
        /// <param name="item">The scenery to serialize.</param>
        /// <returns>The stream holding the serialized scenery.</returns>
        public static MemoryStream Serialize(VMScenery item)
        {
            // Only the data object is written; state held only in the view model is not part of
            // the stream.
            return SerializeHelper.Serialize(item.EncapsulatedObject);
        }
    }
}

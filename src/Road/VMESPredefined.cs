using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using System;
using System.ComponentModel;
using System.Linq;
using HelpIDAttribute = global::torneTec.Visualization.HelpIDAttribute;
using torneTec.Common.Configuration;
using torneTec.Visualization.PropertyGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
   [Serializable]
   public abstract class VMESPredefined : VMScenery
   {
      private ESPredefined encapsulatedObject;

      /// <summary>
      /// Read from environment settings.
      /// </summary>
      private readonly IReadSettings readSettings = ServiceProviderAdapter.EnvironmentAccessor.ReadSettings;

      #region Constructor

      /// <summary>
      /// Initializes a new instance of the <see cref="VMESPredefined"/> class, that wraps the ESPredefined data object and 
      /// adds possibilities for binding.
      /// </summary>
      /// <param name="scenery">The ESPredefined data object.</param>
      public VMESPredefined(ESPredefined scenery) : base(scenery)
      {
         // The subscription below reads Embankment directly, so scenery and its Embankment must
         // not be null when this runs.
         this.encapsulatedObject = scenery; // scenery must not be changed!
         this.encapsulatedObject.Embankment.PropertyChanged += EmbankmentOnPropertyChanged;

         // The view-model name EmbankmentWidth differs from the data property name Width, while
         // Height and Margin keep the same name on Bridge.
         ExtendMapping("EmbankmentWidth", "Width", this.encapsulatedObject?.Embankment);
         ExtendMapping("Height", "Height", this.encapsulatedObject?.Bridge);
         ExtendMapping("Margin", "Margin", this.encapsulatedObject?.Bridge);
      }
      #endregion

      #region Properties

      /// <summary>
      /// Gets a value indicating if the feature "ShapeConversion" is enabled or not.
      /// </summary>
      [Browsable(false)]
      public bool EnableShapeConversion
      {
         get
         {
            // The setting is read again on every access. A missing value falls back to 0, and only
            // exactly 1 turns the feature on, so 2 or -1 also read as off.
            return this.readSettings.ReadInt32("RoadGenerator\\Features", "ShapeConversion", 0).Equals(1);
         }
      }

      /// <summary>
      /// The embankment width of the scenery section.
      /// </summary>
      [LocalizedCategory("XGrid_ScenerySectionEmbankmentCategory", 10)]
      [LocalizedDescription("XGrid_ScenerySectionEmbankmentWidthDescription")]
      [LocalizedDisplayName("XGrid_ScenerySectionEmbankmentWidth")]
      [SortOrder(30), StringFormatAttribute("{0:0.##}")]
      [Unit("m")]
      [HelpID(0x1F80004E)]
      public double EmbankmentWidth
      {
         get
         {
            return this.encapsulatedObject.Embankment.Width;
         }
         set
         {
            this.encapsulatedObject.Embankment.Width = value;
         }
      }

      /// <summary>
      /// The bridge height of the scenery section.
      /// </summary>
      [LocalizedCategory("XGrid_ScenerySectionBridgeCategory", 40)]
      [LocalizedDescription("XGrid_ScenerySectionHeightDescription")]
      [LocalizedDisplayName("XGrid_ScenerySectionHeight")]
      [SortOrder(40), StringFormatAttribute("{0:0.##}")]
      [Unit("m")]
      [HelpID(0x1F80004F)]
      public virtual double Height
      {
         get
         {
            return this.encapsulatedObject.Bridge.Height;
         }
         set
         {
            this.encapsulatedObject.Bridge.Height = value;
         }
      }

      /// <summary>
      /// The bridge margin of the scenery section.
      /// </summary>
      [LocalizedCategory("XGrid_ScenerySectionBridgeCategory", 40)]
      [HelpID(0x1F8001AE)]
      public override double Margin
      {
         get
         {
            return this.encapsulatedObject.Bridge.Margin;
         }
         set
         {
            this.encapsulatedObject.Bridge.Margin = value;
         }
      }

      #endregion

      #region Explicit methods

      /// <summary>
      /// Relays data-side Width changes so that bindings on EmbankmentWidth refresh.
      /// </summary>
      private void EmbankmentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         // PropertyName must not be null here, because Equals is called on it. Changes to other
         // Embankment properties are not forwarded.
         if (e.PropertyName.Equals("Width"))
         {
            this.FirePropertyChangedEvent("EmbankmentWidth");
         }
      }

      #endregion

      #region tornetec.common.basictypes.idisposable members

      /// <inheritdoc/>
      public override void Dispose()
      {
         // Unhooking the handler stops the Embankment from holding a reference to this view model
         // after disposal.
         if (this.encapsulatedObject?.Embankment != null)
         {
            this.encapsulatedObject.Embankment.PropertyChanged -= EmbankmentOnPropertyChanged;
         }

         base.Dispose();
      }

      #endregion
   }
}

using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using System;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
	/// <summary>
	/// The view model for encapsulating the <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESBatter"/> object. The view model correspond to the property grid and contains all the properties
	/// related to junction batter scenery.
	/// </summary>
	[Serializable]
	public class VMJunctionESBatter : VMJunctionScenery
	{
		/// <summary>
		/// Static, so every batter view model shares one image instance, and ShowInformation
		/// returns that same instance each time.
		/// </summary>
		private static VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Scenery_Batter);

		private ESBatter encapsulatedObject;

		/// <summary>
		/// Initializes a new instance of the class <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionESBatter" />.
		/// </summary>
		/// <param name="environmentSection"> The <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESBatter" /> representing the batter in the scenery.</param>
		public VMJunctionESBatter(ESBatter environmentSection) : base(environmentSection)
		{
			encapsulatedObject = environmentSection;
			// The subscription is released in Dispose. Without that, the model would keep calling
			// this view model after disposal.
			encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
		}

		/// <summary>
		/// Gets the object on which the property grid is based.
		/// </summary>
		internal override EnvironmentSection EncapsulatedObject => encapsulatedObject;

		/// <summary>
		/// Gets or sets the margin value of the section.
		/// </summary>
		public override double Margin
		{
			get
			{
				// Pass-through with no range check. A negative margin reaches the model unchanged.
				return encapsulatedObject.Margin;
			}
			set
			{
				encapsulatedObject.Margin = value;
			}
		}

		/// <summary>
		/// Gets the attribute representing the information icon of the scenery.
		/// </summary>
		[LocalizedCategory("XGrid_ScenerySectionCategory")]
		[LocalizedDescription("XGrid_ScenerySectionShowInformationDescription")]
		[LocalizedDisplayName("XGrid_ScenerySectionShowInformation")]
		[HelpID(528482433)]
		public VMInformationImage ShowInformation => infoImage;

		/// <summary>
		/// Gets or sets the SceneryTypes as enum of the current Batter
		/// </summary>
		public override SceneryTypes Type
		{
			get
			{
				// The type is fixed by the class. The getter always returns Batter, and the setter
				// discards any value, so assigning Type has no effect.
				return SceneryTypes.Batter;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets the scenery type of the model from <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.XGrid.SceneryTypes" />.
		/// </summary>
		public override SceneryTypes TypeForXGrid => SceneryTypes.Batter;

		/// <summary>
		/// Create a VMJunctionESBatter.
		/// </summary>
		/// <returns>The created <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionESBatter" /> object.</returns>
		public static VMJunctionESBatter Create()
		{
			// The new ESBatter starts with its own default values and has no link to existing
			// scenario data.
			ESBatter environmentSection = new ESBatter();
			return new VMJunctionESBatter(environmentSection);
		}

		/// <summary>
		/// Do task associated with a disposed junction batter scenery.
		/// </summary>
		public override void Dispose()
		{
			if (encapsulatedObject != null)
			{
				encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			}
			base.Dispose();
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Names are forwarded unfiltered, including names of model properties this view does
			// not expose.
			FirePropertyChangedEvent(e.PropertyName);
		}
	}
}

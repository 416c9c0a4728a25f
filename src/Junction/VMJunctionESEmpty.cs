using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;
using torneTec.Visualization;
using System;
using System.ComponentModel;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
	/// <summary>
	/// The view model for encapsulating the <see cref="T:torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESEmpty "/> object.The view model correspond to the property grid and contains all the properties
	///  related to junction EmptySection scenery.
	/// </summary>
	[Serializable]
	public class VMJunctionESEmpty : VMJunctionScenery
	{
		/// <summary>
		/// Static, so every empty section view model shares one image instance, and ShowInformation
		/// returns it each time.
		/// </summary>
		private static VMInformationImage infoImage = new VMInformationImage(Properties.Resources.IMG_Scenery_Batter);

		private ESEmpty encapsulatedObject;

		/// <summary>
		/// Gets the object on which the property grid is based.
		/// </summary>
		internal override EnvironmentSection EncapsulatedObject => encapsulatedObject;

		/// <summary>
		/// Gets or sets the margin of the ESEmpty scenery, backed by the speed limit of the section.
		/// </summary>
		[Browsable(false)]
		public override double Margin
		{
			get
			{
				// Margin is hidden from the grid, so this SpeedLimit value is reached only through
				// the base Margin member in code. There is no range check on either access.
				return encapsulatedObject.SpeedLimit;
			}
			set
			{
				encapsulatedObject.SpeedLimit = value;
			}
		}

		/// <summary>
		/// Gets the attribute representing the information icon of the scenery.
		/// </summary>
		[LocalizedCategory("XGrid_ScenerySectionCategory")]
		[LocalizedDescription("XGrid_ScenerySectionShowInformationDescription")]
		[LocalizedDisplayName("XGrid_ScenerySectionShowInformation")]
		[HelpID(528482560)]
		public VMInformationImage ShowInformation => infoImage;

		/// <summary>
		/// Gets or sets the SceneryTypes as enum of the current ESEmpty.
		/// </summary>
		public override SceneryTypes Type
		{
			get
			{
				// Empty sections report Adapt for both Type and TypeForXGrid. The setter discards
				// any value, so assigning Type has no effect.
				return SceneryTypes.Adapt;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets the scenery type of the model from <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.XGrid.SceneryTypes" />.
		/// </summary>
		public override SceneryTypes TypeForXGrid => SceneryTypes.Adapt;

		/// <summary>
		/// Initializes a new instance of the class <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionESEmpty" />.
		/// </summary>
		/// <param name="environmentSection"> The torneTec.ScenarioManagement.ScenarioAccess.Data.Road.ESEmpty representing the EmptySection in the scenery.</param>
		public VMJunctionESEmpty(ESEmpty environmentSection) : base(environmentSection)
		{
			encapsulatedObject = environmentSection;
			encapsulatedObject.PropertyChanged += EncapsulatedObject_PropertyChanged;
			// Alias support is switched off here, as in the position view models, but the batter
			// and bridge view models do not switch it off.
			IsAliasSupported = false;
		}

		/// <summary>
		/// Create a VMJunctionESEmpty.
		/// </summary>
		/// <returns>The created <see cref="T:torneTec.QuaraRia.RoadGenerator.GUI.Junction.VMJunctionESEmpty" /> object.</returns>
		public static VMJunctionESEmpty Create()
		{
			// The new ESEmpty starts with its own default values and has no link to existing
			// scenario data.
			ESEmpty environmentSection = new ESEmpty();
			return new VMJunctionESEmpty(environmentSection);
		}

		/// <summary>
		/// Do task associated with a disposed VMJunctionESEmpty.
		/// </summary>
		public override void Dispose()
		{
			if (encapsulatedObject != null)
			{
				// Detaching keeps the model from calling this view model after disposal.
				encapsulatedObject.PropertyChanged -= EncapsulatedObject_PropertyChanged;
			}
			base.Dispose();
		}

		private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every name the model reports is forwarded unchanged, including SpeedLimit even
			// though the grid shows it as Margin.
			FirePropertyChangedEvent(e.PropertyName);
		}
	}
}

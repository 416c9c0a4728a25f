using System;

namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
	/// <summary>
	/// EventArgs for showing propertyreferences
	/// </summary>
    public class RoadNetworkShowPropertyReferenceEventArgs : EventArgs
    {
		/// <summary>
		/// ViewModel of the referenced object
		/// </summary>
        private VMBase viewModel;

		/// <summary>
		/// The element that holds the referenced propertyreference as property
		/// </summary>
        private VMRoadNetworkElement owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="RoadNetworkShowPropertyReferenceEventArgs" /> class.
		/// </summary>
		/// <param name="viewModel">ViewModel of the referenced object</param>
		/// <param name="owner">The element that holds the referenced propertyreference as property</param>
        public RoadNetworkShowPropertyReferenceEventArgs(VMBase viewModel, VMRoadNetworkElement owner)
        {
            // Both values are stored as passed, without null checks. They are never reassigned, so
            // the arguments stay fixed for every handler that receives them.
            this.viewModel = viewModel;
            this.owner = owner;
        }

		/// <summary>
		/// ViewModel of the referenced object
		/// </summary>
		/// <value>
		/// The view model.
		/// </value>
		public VMBase ViewModel
        {
            // A handler gets the same instance the raiser passed in, not a copy.
            get { return viewModel; }
        }

		/// <summary>
		/// The element that holds the referenced propertyreference as property
		/// </summary>
		/// <value>
		/// The owner.
		/// </value>
		public VMRoadNetworkElement Owner
        {
            get { return owner; }
        }
    }
}

using System;
using torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// <para>Argument class of the related change event of the view nodel base 
    /// for the road network viewmodel class</para>
    /// </summary>
    [Serializable()]
    public class RoadNetworkSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Both values are filled by whoever raises the event, so a handler can compare them to see
        /// which selection was left and which was entered.
        /// </summary>
        public RoadNetworkSelectionTypes OldSelection { get; set; }
        public RoadNetworkSelectionTypes NewSelection { get; set; }
    }
}

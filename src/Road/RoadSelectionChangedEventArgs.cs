using System;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Argument class of the related change event of the view model base
    /// </summary>
    [Serializable()]
    public class RoadSelectionChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Handlers get the previous and the new selection together, so they need not track the old
        /// state themselves.
        /// </summary>
        public RoadSelectionTypes OldSelection { get; set; }
        public RoadSelectionTypes NewSelection { get; set; }
    }
}

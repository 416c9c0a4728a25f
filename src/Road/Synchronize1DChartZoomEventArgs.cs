using System;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
    /// <summary>
    /// Event argument class for syncronize 1d chart
    /// </summary>
    [Serializable]
    public class Synchronize1DChartZoomEventArgs : EventArgs
    {
        #region Properties

        /// <summary>
        /// The orginal senter of the fired event
        /// </summary>
        public object OriginalSource { get; set; }

        /// <summary>
        /// Start value of the zoom
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// End value of the zoom
        /// </summary>
        public double MaxValue { get; set; }
        #endregion
    }
}

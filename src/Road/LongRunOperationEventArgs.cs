using System;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  /// <summary>
  /// Represents the class for event arguments
  /// </summary>
  [Serializable()]
  class LongRunOperationEventArgs : EventArgs
  {
    /// <summary>
    /// Initializes a new instance of the LongRunOperationsEventArgs class.
    /// </summary>
    /// <param name="active">Flag, if it is an longrunoperation.</param>
    public LongRunOperationEventArgs(bool active)
    {
      // The setter is public, so any holder of these arguments can change Active after
      // construction.
      this.Active = active;
    }

    /// <summary>
    /// Gets or sets the active.
    /// </summary>
    public bool Active
    {
      get;
      set;
    }
  }
  
}

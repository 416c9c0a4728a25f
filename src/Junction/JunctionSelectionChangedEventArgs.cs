using System;

namespace torneTec.QuaraRia.RoadGenerator.GUI.Junction
{
 
  /// <summary>
  /// Eventargument for torneTec.QuaraRia.RoadGenerator.GUI.Junction area. Containts information about the old and the currentSelection.
  /// </summary>
  [Serializable]
  public class JunctionSelectionChangedEventArgs : EventArgs
  {
    #region Properties

    /// <summary>
    /// Get the old Selection.
    /// </summary>
    public JunctionSelectionTypes OldSelection { get; set; }

    /// <summary>
    /// Get the current Selection
    /// </summary>
    public JunctionSelectionTypes NewSelection { get; set; }
    #endregion
  }
}

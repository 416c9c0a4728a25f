/*
 * A standalone editable pair of Code and Value strings for the property grid, starting as the
 * literals "Code" and "Value". It wraps no model object, so it raises only its own change
 * notifications and has nothing to release on Dispose.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.RoadNetwork
{
  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using torneTec.Visualization;

  /// <summary>
  /// This class provides the capability to add or remove user data to a <see cref="VMRoad"/>
  /// </summary>
  public class VMUserData : VMBase
  {
    #region fields

    private string code = "Code";

    private string value = "Value";

    #endregion

    #region Properties

    [LocalizedDisplayName("XGrid_OpenDriveUserDataCode")]
    [LocalizedDescription("XGrid_OpenDriveUserDataCodeDescription")]
    [HelpID(528482833)]
    public string Code
    {
      get
      {
        return this.code;
      }

      set
      {
        // The event fires only on a real change; assigning the same string again is silent.
        if (this.code != value)
        {
          this.code = value;
          this.FirePropertyChangedEvent("Code");
        }
      }
    }

    [LocalizedDisplayName("XGrid_OpenDriveUserDataValue")]
    [LocalizedDescription("XGrid_OpenDriveUserDataValueDescription")]
    [HelpID(528482834)]
    public string Value
    {
      get
      {
        return this.value;
      }

      set
      {
        // this.value is the backing field, while value is the setter's argument.
        if (this.value != value)
        {
          this.value = value;
          this.FirePropertyChangedEvent("Value");
        }
      }
    }

    #endregion

    #region methods

    public override string ToString()
    {
      // A fixed label that is the same whatever Code and Value hold.
      return "User Data";
    }

    public override void Dispose()
    {
      // Intentionally left blank
    }

    #endregion
  }
}

/*
 * Wraps an ESBridge scenery section as a property-grid view model. Height and Margin reads and
 * writes go straight to the wrapped object, and its PropertyChanged notifications are re-raised
 * here under the same property name. The constructor subscribes to that event and Dispose
 * unsubscribes. Side selection is cached locally, seeded from the last item and pushed to every
 * item on set.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.Road
{
  using torneTec.QuaraRia.RoadGenerator.GUI.XGrid;
  using torneTec.QuaraRia.RoadGenerator.GUI.Properties;
  using System;
  using System.ComponentModel;
  using torneTec.ScenarioManagement.ScenarioAccess.Data.Road;

  [Serializable]
  public class VMESBridge : VMScenery
  {
    /// <summary>
    /// Static, so every bridge view model shares one information image instance.
    /// </summary>
    private static VMInformationImage infoImage = new VMInformationImage(Resources.IMG_Scenery_Bridge);
    private ESBridge encapsulatedObject;
    private torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ESSideSelectionTypes sideSelectionType;

    public VMESBridge(ESBridge environmentSection)
      : base(environmentSection)
    {
      this.encapsulatedObject = environmentSection;
      this.encapsulatedObject.PropertyChanged += new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
      // Seeds the cached side from the last entry of ReadOnlyESItems, so the list must hold at
      // least one item, since an empty list gives index -1.
      this.sideSelectionType = encapsulatedObject.ReadOnlyESItems[encapsulatedObject.ReadOnlyESItems.Count - 1].SideSelectionType;
    }

    [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedCategory("XGrid_ScenerySectionCategory")]
    [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDescription("XGrid_ScenerySectionHeightDescription")]
    [torneTec.QuaraRia.RoadGenerator.GUI.XGrid.LocalizedDisplayName("XGrid_ScenerySectionHeight")]
    [torneTec.Visualization.PropertyGrid.SortOrder(40)]
    [torneTec.Visualization.PropertyGrid.StringFormatAttribute("{0:0.##}")]
    [torneTec.Visualization.PropertyGrid.UnitAttribute("m")]
    [torneTec.Visualization.HelpIDAttribute(528482418)]
    public double Height
    {
      get
      {
        return this.encapsulatedObject.Height;
      }

      set
      {
        this.encapsulatedObject.Height = value;
      }
    }

    public override double Margin
    {
      get
      {
        return this.encapsulatedObject.Margin;
      }

      set
      {
        this.encapsulatedObject.Margin = value;
      }
    }

    public override torneTec.QuaraRia.RoadGenerator.GUI.XGrid.VMInformationImage ShowInformation
    {
      get
      {
        return infoImage;
      }
    }

    /// <summary>
    /// The type is fixed at Bridge, and values assigned through the setter are discarded.
    /// </summary>
    public override SceneryTypes Type
    {
      get
      {
        return SceneryTypes.Bridge;
      }

      set
      {
      }
    }

    public override SceneryTypes TypeForXGrid
    {
      get
      {
        return SceneryTypes.Bridge;
      }
    }

    [Browsable(false)]
    public override torneTec.ScenarioManagement.ScenarioAccess.Data.Road.Interfaces.ESSideSelectionTypes SideSelectionType
    {
      get
      {
        return this.sideSelectionType;
      }

      set
      {
        // The getter returns only this cached field and never re-reads the items, so the loop
        // below keeps the items consistent with what the grid shows.
        this.sideSelectionType = value;
        foreach (var item in this.EncapsulatedObject.ReadOnlyESItems)
        {
          item.SideSelectionType = value;
        }
      }
    }

    public static VMESBridge Create()
    {
      ESBridge envSection = new ESBridge();
      return new VMESBridge(envSection);
    }

    public override void Dispose()
    {
      if (this.encapsulatedObject != null)
      {
        // A new delegate over the same target and method compares equal, so this removes the
        // handler attached in the constructor.
        this.encapsulatedObject.PropertyChanged -= new PropertyChangedEventHandler(this.EncapsulatedObject_PropertyChanged);
      }

      base.Dispose();
    }

    private void EncapsulatedObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Re-raises with the wrapped object's property name, so bindings see changes made directly
      // on the ESBridge.
      this.FirePropertyChangedEvent(e.PropertyName);
    }
  }
}

/*
 * Wraps a config Header for XGrid, exposing its version, author, company and modification date.
 * The setters of the first three run inside a named undo recording. DateModified is marked
 * read-only and is written without one. Header change notifications are forwarded under the same
 * property name, so the view refreshes when the model changes. Dispose detaches that forwarding.
 */
namespace torneTec.QuaraRia.RoadGenerator.GUI.Configuration
{
  using System.ComponentModel;
  using torneTec.QuaraRia.RoadGenerator.ImportConfigurationData;
  using torneTec.Visualization.PropertyGrid;
  using torneTec.QuaraRia.BaseLibraries.CommonUtils;


  class VMFileHeader : VMBase
  {
    private Header encapsulatedObject;

    public VMFileHeader(Header encapsulatedObject)
    {
      this.encapsulatedObject = encapsulatedObject;
      // This subscription stays in place until Dispose removes it.
      this.encapsulatedObject.PropertyChanged += this.PropertyChangedHandler;
    }

    private void PropertyChangedHandler(object sender, PropertyChangedEventArgs e)
    {
      this.FirePropertyChangedEvent(e.PropertyName);
    }

    [SortOrder(3)]
    public string Version
    {
      get
      {
        return this.encapsulatedObject.Version;
      }

      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Version"))
        {
          this.encapsulatedObject.Version = value;
        }
      }
    }

    [SortOrder(5)]
    public string Author
    {
      get
      {
        return this.encapsulatedObject.Author;
      }

      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Author"))
        {
          this.encapsulatedObject.Author = value;
        }
      }
    }

    [SortOrder(4)]
    public string Company
    {
      get
      {
        return this.encapsulatedObject.Company;
      }

      set
      {
        using (UndoRedoStackManager.Instance.StartRecording("Edit Company"))
        {
          this.encapsulatedObject.Company = value;
        }
      }
    }

    [ReadOnly(true)]
    [SortOrder(1)]
    public string DateModified
    {
      get
      {
        return this.encapsulatedObject.DateModified;
      }

      set
      {
        // Unlike the other setters, this one writes without an undo recording.
        this.encapsulatedObject.DateModified = value;
      }
    }

    public override void Dispose()
    {
      if (this.encapsulatedObject != null)
      {
        this.encapsulatedObject.PropertyChanged -= this.PropertyChangedHandler;
      }
    }
  }
}

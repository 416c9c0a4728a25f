// Stand-in for torneTec.QuaraRia.BaseLibraries.CommonUtils (not available): the undo/redo recorder and the clipboard helper.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace torneTec.QuaraRia.BaseLibraries.CommonUtils;

/// <summary>
/// Records named undo steps. <see cref="StartRecording"/> opens a step that is completed when the returned
/// object is disposed; recordings started while one is open are joined into the outer step.
/// </summary>
public sealed class UndoRedoStackManager
{
    private readonly List<string> steps = new();
    private string openStep;
    private int depth;

    public static UndoRedoStackManager Instance { get; } = new();

    /// <summary>The completed steps, oldest first.</summary>
    public IReadOnlyList<string> RecordedSteps => steps;

    public IDisposable StartRecording(string name)
    {
        if (depth++ == 0)
            openStep = name;
        return new Recording(this);
    }

    private void Stop()
    {
        if (--depth == 0)
            steps.Add(openStep);
    }

    private sealed class Recording : IDisposable
    {
        private UndoRedoStackManager owner;

        public Recording(UndoRedoStackManager owner) => this.owner = owner;

        public void Dispose()
        {
            owner?.Stop();
            owner = null;
        }
    }
}

/// <summary>Reads data the view managers put on the (WPF) clipboard.</summary>
public static class ClipboardExtensions
{
    /// <summary>
    /// Reads clipboard data of <paramref name="format"/> stored as a list of byte arrays and returns
    /// one readable stream per entry. False when the clipboard holds no such data.
    /// </summary>
    public static bool GetMemoryStreamListData(string format, out IList<MemoryStream> streams)
    {
        streams = null;
        if (!Clipboard.ContainsData(format))
            return false;
        switch (Clipboard.GetData(format))
        {
            case IEnumerable<byte[]> arrays:
                streams = arrays.Select(bytes => new MemoryStream(bytes)).ToList();
                return true;
            default:
                return false;
        }
    }
}

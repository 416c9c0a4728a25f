// Stand-in for torneTec.QuaraRia.RoadGenerator.Messages (the road generator's message manager, not available):
// the messages the view support submits and the adapter that hands them to the host.
using System;
using torneTec.Common.MessageHandler;

namespace torneTec.QuaraRia.RoadGenerator.Messages;

/// <summary>A message for the user.</summary>
public abstract class RoadGeneratorMessage
{
    public abstract string Text { get; }

    public override string ToString() => $"{GetType().Name}: {Text}";
}

/// <summary>Selection highlighting and segment transitions were switched off for a road with many segments.</summary>
public class GUI_ROAD_HIGHLIGHT_SELECTION : RoadGeneratorMessage
{
    public override string Text => "The road has too many segments: selection highlighting and segment transitions are switched off.";
}

/// <summary>A road surface of this type cannot be used on a junction.</summary>
public class GUI_JUNCTION_SURFACE_NOT_SUPPORTED : RoadGeneratorMessage
{
    public override string Text => "This surface type is not supported on junctions.";
}

/// <summary>
/// Hands submitted messages to <see cref="Handler"/>, set by the host; without a handler the message is written to
/// standard error and the default result is returned.
/// </summary>
public sealed class RoadGeneratorMessageManagerAdapter
{
    public static RoadGeneratorMessageManagerAdapter Instance { get; } = new();

    /// <summary>Shows a message and returns the user's answer (arguments: message, default result).</summary>
    public Func<RoadGeneratorMessage, DialogResultCode, DialogResultCode> Handler { get; set; }

    public DialogResultCode Submit(RoadGeneratorMessage message, DialogResultCode defaultResult = default)
    {
        if (Handler != null)
            return Handler(message, defaultResult);
        Console.Error.WriteLine(message);
        return defaultResult;
    }
}

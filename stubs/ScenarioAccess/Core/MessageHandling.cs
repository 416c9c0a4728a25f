// Stand-in for the data layer's message handling (ScenarioAccess.Data.Core.Utils, not available): keeps the submitted
// messages, raises Submitted, and writes to standard error when nobody listens.
using System;
using System.Collections.Generic;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;

public sealed class MessageHandling<T> : IMessageHandling<T>
{
    private readonly List<T> messages = new();

    /// <summary>The submitted messages, oldest first.</summary>
    public IReadOnlyList<T> Messages => messages;

    public event EventHandler<T> Submitted;

    public void Submit(T message)
    {
        messages.Add(message);
        if (Submitted != null)
            Submitted(this, message);
        else
            Console.Error.WriteLine($"{typeof(T).Name}: {message}");
    }
}

public sealed class MessageHandlingHolder<T> : IMessageHandlingHolder<T>
{
    public IMessageHandling<T> Instance { get; } = new MessageHandling<T>();
}

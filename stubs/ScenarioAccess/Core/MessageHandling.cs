// Stand-in for the data layer's message handling (ScenarioAccess.Data.Core.Utils, not available): keeps the submitted
// messages and writes them to standard error.
using System;
using System.Collections.Generic;
using torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils.Interfaces;

namespace torneTec.ScenarioManagement.ScenarioAccess.Data.Core.Utils;

public sealed class MessageHandling<T> : IMessageHandling<T>
{
    private readonly List<T> messages = new();

    /// <summary>The submitted messages, oldest first.</summary>
    public IReadOnlyList<T> Messages => messages;

    public void Submit(T message)
    {
        messages.Add(message);
        Console.Error.WriteLine($"{typeof(T).Name}: {message}");
    }
}

public sealed class MessageHandlingHolder<T> : IMessageHandlingHolder<T>
{
    public IMessageHandling<T> Instance { get; } = new MessageHandling<T>();
}

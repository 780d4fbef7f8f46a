namespace TargetWizard.Messages;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

using static global::TargetWizard.AP;
using CommunityToolkit.Diagnostics;

/// <summary>
/// Provides functionality to store wizard messages.
/// </summary>
[TypeGuid("{C18BDEA6-7344-47F9-879B-47CEB6236CAD}")]
public class TargetWizardMessageStorage : ITargetWizardMessageStorage
{
    private readonly IMessageStorage messageStorage;
    private readonly IMessageCategory category;

    /// <summary>
    /// Initializes an instance of <see cref="TargetWizardMessageStorage"/> class.
    /// </summary>
    public TargetWizardMessageStorage()
        : this(Deps.MessageStorage, Deps.TargetWizardMessageCategory)
    {
    }

    /// <summary>
    /// Initializes an instance of <see cref="TargetWizardMessageStorage"/> class.
    /// </summary>
    public TargetWizardMessageStorage(
        IMessageStorage messageStorage, IMessageCategory category)
    {
        // Both dependencies are checked here so a missing one fails at construction rather than on
        // the first message.
        Guard.IsNotNull(messageStorage, nameof(messageStorage));
        Guard.IsNotNull(category, nameof(category));

        this.messageStorage = messageStorage;
        this.category = category;
    }

    /// <inheritdoc/>
    public void AddMessage(Severity severity, string message)
    {
        // Null, empty or whitespace-only text is dropped without adding anything, so callers may
        // pass optional text unchecked.
        if (string.IsNullOrWhiteSpace(message))
        {
            return;
        }

        // Each call creates a new message; duplicates are not merged.
        var wizardMessage = new TargetWizardMessage(message, severity);
        messageStorage.AddMessage(category, wizardMessage);
    }
}

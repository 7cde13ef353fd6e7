// Small working replacement for the native popup asset (not its code): Show puts the popup on the
// screen, the host prints it, and the player's choice runs that action's callback.
using System;
using System.Collections.Generic;
using System.Linq;

public class MNPopup
{
    public delegate void MNPopupAction();

    /// <summary>The popup on the screen, if one is open.</summary>
    public static MNPopup Current { get; private set; }

    public string Title { get; }
    public string Message { get; }
    readonly List<(string title, MNPopupAction callback)> actions = new List<(string, MNPopupAction)>();

    public MNPopup(string title, string message)
    {
        Title = title;
        Message = message;
    }

    public IEnumerable<string> Choices => actions.Select(a => a.title);

    public void AddAction(string title, MNPopupAction callback) => actions.Add((title, callback));

    public void Show() => Current = this;

    /// <summary>Closes the popup and runs the chosen action; false when there is no such choice.</summary>
    public static bool Choose(string title)
    {
        var action = Current?.actions.FirstOrDefault(a => a.title == title);
        if (action?.callback == null) return false;
        Current = null;
        action.Value.callback();
        return true;
    }
}

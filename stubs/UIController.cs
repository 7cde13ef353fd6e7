// Small working replacement for the UI controller asset (not its code): a panel shown and hidden
// through its Animator's "Show" and "Hide" states.
using UnityEngine;

public class UIController : MonoBehaviour
{
    public enum State { Hidden, Showing, Shown, Hiding }

    public State state { get; private set; } = State.Shown;

    public virtual void Show()
    {
        gameObject.SetActive(true);
        state = State.Showing;
        GetComponent<Animator>().Play("Show");
    }

    public virtual void Hide()
    {
        state = State.Hiding;
        GetComponent<Animator>().Play("Hide");
    }

    /// <summary>Sent when the "Show" state ends.</summary>
    public void OnShow() => state = State.Shown;

    /// <summary>Sent when the "Hide" state ends.</summary>
    public void OnHide()
    {
        state = State.Hidden;
        gameObject.SetActive(false);
    }
}

namespace JalbeTix.UIControllerExamples
{
    public class UIControllerExample : UIController { }
}

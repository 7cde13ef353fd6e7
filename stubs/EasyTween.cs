// Small working replacement for the EasyTween asset (not its code): it opens and closes a panel.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
    public GameObject target;

    /// <summary>Opens the target panel when it is closed and closes it when it is open.</summary>
    public void OpenCloseObjectAnimation() => target.SetActive(!target.activeSelf);
}

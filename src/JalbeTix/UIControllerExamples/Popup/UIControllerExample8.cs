/*
 * Shows this controller, then deactivates the GameObject of every other active UIController among
 * its descendants. Private helpers find a child transform by path and call Show or Hide on its
 * UIController, doing nothing when either the transform or the component is missing.
 */
using UnityEngine;

namespace JalbeTix.UIControllerExamples.Popup
{
    /// <summary>
    /// Several panels with only one panel shown at a time.
    /// </summary>
    public class UIControllerExample8 : UIControllerExample
    {
        public override void Show()
        {
            base.Show();

            var children = GetComponentsInChildren<UIController>();
            foreach (var child in children)
            {
                // GetComponentsInChildren also returns this object's own UIController, so it is
                // skipped to keep the panel just shown active.
                if (child != this)
                    child.gameObject.SetActive(false);
            }
        }

        private void ShowChild(string path)
        {
            var child = GetChild(path);
            if (child == null)
                return;

            child.Show();
        }

        private void HideChild(string path)
        {
            var child = GetChild(path);
            if (child == null)
                return;

            child.Hide();
        }

        private UIController GetChild(string path)
        {
            // The path is a slash-separated hierarchy path relative to this transform, for example
            // "Panel/Sub".
            var child = transform.Find(path);
            if (child == null)
                return null;

            return child.GetComponent<UIController>();
        }
    }
}

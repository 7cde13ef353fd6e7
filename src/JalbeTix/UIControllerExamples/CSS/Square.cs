/*
 * Empty subclass of UIController that adds no members of its own.
 */
using UnityEngine;

namespace JalbeTix.UIControllerExamples.CSS
{
    public class Square : UIController
    {
    }
}

/*
 * Destroys its GameObject m_TimeOut seconds after Awake. If m_DetachChildren is set, the children
 * are detached first, so they outlive it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UnityStandardAssets.Utility
{
    public class TimedObjectDestructor : MonoBehaviour
    {
        [SerializeField] private bool m_DetachChildren;
        [SerializeField] private float m_TimeOut = 1.0f;


	    // Use this for initialization
        private void Awake()
        {
            // Invoke looks up the method by name, so renaming DestroyNow silently stops the
            // destruction.
            Invoke("DestroyNow", m_TimeOut);
        }


        private void DestroyNow()
        {
            if (m_DetachChildren)
            {
                transform.DetachChildren();
            }
            DestroyObject(gameObject);
        }
    }
}

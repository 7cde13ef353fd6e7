/*
 * Once, after the first frame ends, triggers OpenCloseObjectAnimation on the assigned EasyTween.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivateOnEnable : MonoBehaviour {

	public EasyTween EasyTweenStart;

	IEnumerator Start()
	{
		yield return new WaitForEndOfFrame ();
		EasyTweenStart.OpenCloseObjectAnimation ();
	}
}

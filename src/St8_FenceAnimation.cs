/*
 * Enables this object's 2D collider once FenceAnimationEnd is called.
 */
using UnityEngine;

public class St8_FenceAnimation : MonoBehaviour {


	public void FenceAnimationEnd()
	{
		gameObject.collider2D.enabled = true;
	}
}

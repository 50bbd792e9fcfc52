/*
 * Forwards the two needle-animation end calls to the GM_St3 assigned in the Inspector.
 */
using UnityEngine;

public class St3_NeedleAnimation : MonoBehaviour {

	[SerializeField]
	private GM_St3 GM;


	public void NeedleAnimationEnd()
	{
		GM.NeedleAnimationEnd();
	}

	public void NeedleAnimationBackEnd()
	{
		GM.NeedleAnimationBackEnd();
	}
}

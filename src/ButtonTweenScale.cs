/*
 * Plays a short press pulse on the object's scale: it grows from the scale captured at init to
 * pressed over half the interval, then shrinks back over the other half.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Tween the object's local scale.
/// </summary>
public class ButtonTweenScale : BaseObject
{
	private Vector2 initscale;
	private bool isinit;
	[SerializeField]
	private Vector2 pressed = Vector2.one * 1.03f;
	[SerializeField]
	private float interval = 0.1f;
	private bool tweenstart;

	protected override void Awake()
	{
		Init();
	}

	void Init()
	{
		// Init runs from Awake or StarUp, whichever comes first; the guard keeps the rest scale
		// from being captured again while a tween is running.
		if(isinit)return;
		base.Awake();
		initscale = LocalScale;
		isinit = true;
	}

	public void StarUp()
	{
		if(tweenstart)return;
		Init();
		tweenstart = true;
		StartCoroutine(ITween());
	}

	IEnumerator ITween()
	{
		var starttime = Time.timeSinceLevelLoad;
		var diff = Time.timeSinceLevelLoad - starttime;
		var half = interval/2f;
		while (diff <= half)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			var scale = Vector2.Lerp(initscale,pressed,diff/half);
			LocalScale = scale;
			yield return 0;
		}

		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		while (diff <= half)
		{
			diff = Time.timeSinceLevelLoad - starttime;
			var scale = Vector2.Lerp(pressed,initscale,diff/half);
			LocalScale = scale;
			yield return 0;
		}
		tweenstart = false;
	}
}

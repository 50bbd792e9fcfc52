using UnityEngine;

/// <summary>
/// Base of the scripts that move their own transform; the transform is cached in Awake.
/// </summary>
public class BaseObject : MonoBehaviour
{
	private Transform cachedtransform;

	protected virtual void Awake()
	{
		cachedtransform = transform;
	}

	public Vector3 LocalScale
	{
		get { return cachedtransform.localScale; }
		set { cachedtransform.localScale = value; }
	}
}

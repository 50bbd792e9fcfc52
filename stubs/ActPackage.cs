// Stand-in for the cross-promotion SDK: the panel is its own object; it may show while it is not showing yet.
using UnityEngine;

public class ActPackage : MonoBehaviour
{
    public bool EnableDisplay() { return !gameObject.activeSelf; }

    public void Display()
    {
        gameObject.SetActive(true);
        Debug.Log("Cross-promotion panel shown");
    }
}

public class InstallCheckPlugin { }

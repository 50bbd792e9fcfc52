using UnityEngine;

/// <summary>
/// Holds the stage labels and buttons of one map panel; the two arrays are matched by index.
/// </summary>
public class StageSelectNames : MonoBehaviour {
    public UILabel[] stlabel;
    public UI2DSprite[] stbtn;
	// Use this for initialization
	void Start () {
	
	}
	
}

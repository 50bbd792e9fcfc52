using UnityEngine;
using System.Collections;

public class StartBtn : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Waits one second so a button animation can play, then loads the "1st" scene.
    /// </summary>
    private IEnumerator StartGame() {
        yield return new WaitForSeconds(1.0f);
        Application.LoadLevel("1st");
        
    }
}

using UnityEngine;

public class DestroyMyself : MonoBehaviour {
    public TitleEfect TE;
	// Use this for initialization
	void Start () {
        // Removes only this component after 0.2 s, not its GameObject.
        Destroy(this, 0.2f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

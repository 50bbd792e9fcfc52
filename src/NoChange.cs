/*
 * Shows the stage number from an "stNN" scene name using digit sprites named "0" to "9".
 */
using UnityEngine;

public class NoChange : MonoBehaviour {

	[SerializeField]
	private UISprite[]	Nums;

	private int NowStage = 0;

	// Use this for initialization
	void Start () {

		if( Application.loadedLevelName.Substring(0, 2) == "st" )
		{
			NowStage = int.Parse( Application.loadedLevelName.Substring(2) );

			// For example, 7 gives one sprite "7" with the second hidden, and 12 gives "1" and
			// "2". Above 99, only the last two digits are shown.
			if(NowStage < 10)
			{
				Nums[0].spriteName	= NowStage.ToString();
				Nums[1].gameObject.SetActive(false);
			}
			else
			{
				Nums[0].spriteName	= (NowStage/10%10).ToString();
				Nums[1].spriteName	= (NowStage/1%10).ToString();
			}
		}
	
	}
	
}

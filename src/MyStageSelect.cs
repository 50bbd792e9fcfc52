/*
 * Sets up one stage-select button from saved progress. The stage number is the object's name after
 * its first two characters. The button unlocks when that stage is at most one past the highest
 * cleared stage, and a clear mark appears when that stage's own clear flag is saved.
 */
using UnityEngine;

public class MyStageSelect : MonoBehaviour {
	
	private int StageNo;
	private UISprite Stage;

	private Color White = new Color(1f,1f,1f,1f);


	// Use this for initialization
	void Awake ()
	{
		StageNo = int.Parse(this.gameObject.name.Substring(2));
		Stage = this.gameObject.GetComponent<UISprite>();

		int ClrStageNo = PlayerPrefs.GetInt("ClearStageNo", 0);
		// With nothing cleared yet it stops here, leaving the button as set in the scene and
		// skipping the clear mark check as well.
		if( ClrStageNo == 0 )
		{
			return;
		}
		/****************************************/
		// 解放されたステージなら
		if(ClrStageNo + 1 >= StageNo)
		{
			Stage.collider2D.enabled = true;
			this.gameObject.transform.FindChild("Rock").GetComponent<UISprite>().enabled = false;
		}
		/****************************************/
		// クリアマークで判定
		string ClrString = PlayerPrefs.GetString("ClearStage_" + StageNo, string.Empty);
		// The "clear" value is the one SavetoSaver.StageSave writes under the same key.
		if( ClrString == "clear" )
		{
			this.gameObject.transform.FindChild("Clear").GetComponent<UISprite>().enabled = true;
		}
	}

}

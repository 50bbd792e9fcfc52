/*
 * Records that the current stage is cleared, using the scene name after its first two characters
 * as the stage number.
 */
using UnityEngine;
using ActTransmission;

public class SavetoSaver : MonoBehaviour {
	
	private string StageNo;

	// Use this for initialization
	void Start () {
		// ステージ名の取得
		StageNo = Application.loadedLevelName.Substring(2);
		
	}
	
	public void StageSave()
	{

		int ClrStageNo = PlayerPrefs.GetInt("ClearStageNo", 0);
		int ReachStageNo = int.Parse(StageNo);
		// ClearStageNo only ever rises. For example, clearing stage 3 with 5 saved keeps 5 but
		// still sets ClearStage_3 and posts the log; MyStageSelect reads both keys.
		if( ReachStageNo > ClrStageNo )
		{
			// 最終クリアステージの更新
			PlayerPrefs.SetInt("ClearStageNo", ReachStageNo);
		}
		
		// 全ステージクリアチェック用
		PlayerPrefs.SetString("ClearStage_" + StageNo	, "clear"); // 個々にクリアしたステージ状態を保存
		PostData data = new PostData("clearstage", StageNo);
		StartCoroutine(ActTransmission.DataTransmission.LogToServer(false,data));
	}
}

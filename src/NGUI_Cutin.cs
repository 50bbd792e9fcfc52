/*
 * Plays the chapter cut-in at scene start. The label is set from the scene number and faded in
 * over the opaque overlay, held, then faded out together with the overlay. When the cut-in ends,
 * input is enabled through InputEventTrigger.InitEnd, the GameManager object gets a CutinAnimeEnd
 * message, and the cut-in objects are destroyed.
 */
using UnityEngine;
using System.Collections;

public class NGUI_Cutin : MonoBehaviour {
	
	private int NowStage;
	
	
	//これらがすべて白く画面を染め１秒で徐々に戻り、以下の文章でカットイン開始。
	
	[SerializeField]
	private GameObject Cutin;
	
	[SerializeField]
	private UILabel Label;
	
	[SerializeField]
	private UISprite Collider;
	private GameObject CutinCollider;
	
	private InputEventTrigger InputObj;
	
	private string[] StageName = new string[]
	{
		"第一章",
		"第二章",
		"第三章",
		"第四章",
		"第五章",
		"第六章",
		"第七章",
		"第八章",
		"第九章",
		"第十章",
		"最終章"
	};
	
	void Awake()
	{
		InputObj = GameObject.FindGameObjectWithTag("Input").GetComponent<InputEventTrigger>();
		CutinCollider = GameObject.FindGameObjectWithTag("CutinCollider");
	}
	
	void Start()
	{
		AudioController.Play("章のはじまり");
		// Only scenes named "st" plus a number get a chapter label, e.g. "st3" shows StageName[2].
		// The table has 11 entries, covering stage numbers 1 to 11.
		if(Application.loadedLevelName.Substring(0,2) == "st")
		{	
			NowStage = int.Parse(Application.loadedLevelName.Substring(2));
			Label.text = StageName[NowStage -1];
		}
		
		this.StartCoroutine(CutinAnimeStart());
	}
	private IEnumerator CutinAnimeStart()
	{
		Collider.SetColor(1.0f);
		// The overlay is set opaque and one frame passes before timing starts.
		yield return null;
		
		float starttime = Time.timeSinceLevelLoad;        //starttattimeにゲーム開始から今までの秒数を入力
        float diff = Time.timeSinceLevelLoad - starttime;    //diffはゲーム開始から今までの経過時間
        float interval = 0.5f;

        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;    //経過時間=今まで時間ー処理開始前の時間
            float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);
			
            //オブジェクトの色を設定する
            Label.color = new Color(1.0f, 1.0f, 1.0f,alpha);

            yield return null;
        }
		
		// The label stays fully visible for twice the fade time, 1 second.
		yield return new WaitForSeconds(interval *2.0f);
		
		starttime = Time.timeSinceLevelLoad;        //starttattimeにゲーム開始から今までの秒数を入力
        diff = Time.timeSinceLevelLoad - starttime;    //diffはゲーム開始から今までの経過時間

        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;    //経過時間=今まで時間ー処理開始前の時間
            float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);
			
            //オブジェクトの色を設定する
            Label.color = new Color(1.0f, 1.0f, 1.0f,alpha);
			// The overlay fades with the label, from 1 to 0 over 0.5 seconds.
			Collider.SetColor(alpha);

            yield return null;
        }
		
		
		// Input is enabled and the game manager is notified before the cut-in objects are
		// destroyed.
		InputObj.InitEnd();
		GameObject.FindGameObjectWithTag("GameManager").SendMessage("CutinAnimeEnd");
		
		Destroy (this.Cutin.gameObject);
		Destroy (this.CutinCollider.gameObject);
	}
}

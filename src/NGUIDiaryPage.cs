/*
 * Pages through the diary backgrounds one at a time with arrow buttons that hide at either end,
 * and closes the diary page.
 */
using UnityEngine;

public class NGUIDiaryPage : MonoBehaviour {

	[SerializeField]
	private GameObject DiaryPage;
	
	[SerializeField]
	private GameObject[] BG;
	
	public  int BGCnt = 0;
	
	[SerializeField]
	private GameObject RightBtn;
	[SerializeField]
	private GameObject LeftBtn;
	
	// Use this for initialization
	void Start () {
	
		// With a single page there is nowhere to go, so the right arrow is hidden from the start.
		if(BG.Length == 1)
		{
			RightBtn.SetActive(false);
		}
	
	}
	
	public void ArrowBtnPush(string name)
	{
		AudioController.Play ("ボタン");
		if(name == "RightBtn")
		{
			this.BGCnt ++;
			LeftBtn.SetActive(true);
			// The right arrow hides on reaching the last page. With 3 pages, BGCnt going from 1 to
			// 2 hides the arrow, so no further press can move past the end.
			if(BGCnt == BG.Length-1)
			{
				RightBtn.SetActive(false);
			}
		}
		if(name == "LeftBtn")
		{
			this.BGCnt --;
			RightBtn.SetActive(true);
			if(BGCnt == 0)
			{
				LeftBtn.SetActive(false);
			}
		}
		
		// All pages are hidden, then only BG[BGCnt] is shown.
		for(int i=0; i<BG.Length ;i++)
		{
			BG[i].SetActive(false);
		}
		
		this.BG[BGCnt].SetActive(true);
	}
	
	public void Close()
	{
		AudioController.Play ("ボタン");
		DiaryPage.SetActive(false);
	}
	
}

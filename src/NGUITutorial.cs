/*
 * Cycles through tutorial pages with arrows that wrap at both ends, and hides the tutorial on
 * Close.
 */
using UnityEngine;

public class NGUITutorial : MonoBehaviour {

	[SerializeField]
	private GameObject Tuto;
	
	[SerializeField]
	private GameObject[] BG;
	
	private int BGCnt = 0;
	
	[SerializeField]
	private GameObject RightBtn;
	[SerializeField]
	private GameObject LeftBtn;
	
	public void ArrowBtnPush(string name)
	{
		AudioController.Play ("ボタン");
		if(name == "RightBtn")
		{
			this.BGCnt ++;
			// Wraps around: with 4 pages, BGCnt 3 goes to 4 and back to 0, and left from 0 goes to
			// 3.
			if(BGCnt == BG.Length)
			{
				BGCnt = 0;
			}
		}
		if(name == "LeftBtn")
		{
			this.BGCnt --;
			if(BGCnt == -1)
			{
				BGCnt = BG.Length-1;
			}
		}
		
		for(int i=0; i<BG.Length ;i++)
		{
			BG[i].SetActive(false);
		}
		
		this.BG[BGCnt].SetActive(true);
	}
	
	public void Close()
	{
		AudioController.Play ("ボタン");
		Tuto.SetActive(false);
	}
	
}

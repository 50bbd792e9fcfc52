/*
 * Holds the item-box close-ups as direct children. Start hides them all, GimmicItemDisp shows one
 * by name after hiding the rest, and GimmicItemUnDisp hides them while reporting each hidden name
 * to NGUIManager.GimmicItemName. Awake collects ObjGroup components from children and
 * grandchildren so that GetGimmicEvent can find an event by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class GimmicItemGroup : MonoBehaviour 
{
	public GameObject[] GimmicObj;
	private GameObject GameManager;
	
	private string GimmicUpName = string.Empty;
	
	private string StageName = string.Empty;
	
	public List<ObjGroup> eventlist { get { return this.obj_group; } }
	private List<ObjGroup> obj_group = new List<ObjGroup>();
	void Awake()
	{
		//伝播する前に引数を積み込ませる事を目的にAwakeで走査.
		foreach (Transform t in transform.Cast<Transform>().OrderBy(t => t.name))
		{
			var group = t.GetComponent<ObjGroup>();
			if (group != null && !obj_group.Contains(group)) obj_group.Add(group);
			
			foreach (Transform inside in t.Cast<Transform>().OrderBy(c => c.name)){
				var insideObj = inside.GetComponent<ObjGroup>();
				if (insideObj != null && !obj_group.Contains(insideObj)) obj_group.Add(insideObj);
			}
		}
	}
	void Start()
	{
		GimmicObj = new GameObject[transform.childCount];
		for(int i=0;i<GimmicObj.Length;i++)
		{
			GimmicObj[i] = transform.GetChild(i).gameObject;
			GimmicObj[i].SetActive(false);
		}
	}
	
	public void GimmicItemDisp(string ItemBoxName)
	{
		// Hiding first means at most one item box is shown; each box hidden here is also reported
		// to NGUIManager so the toolbar clears its state for it.
		GimmicItemUnDisp();
		for(int i=0;i<GimmicObj.Length;i++)
		{
			// After the hide above every child is inactive, so only the name test decides; an
			// unknown name leaves all boxes hidden.
			if(GimmicObj[i].activeSelf == false && ItemBoxName == GimmicObj[i].name)
			{
				GimmicObj[i].SetActive(true);
				break;
			}
		}
	}
	
	public void GimmicItemUnDisp()
	{
		for(int i=0;i<GimmicObj.Length;i++)
		{
			if(GimmicObj[i].activeSelf)
			{
				GimmicObj[i].SetActive(false);
				// A report is made only for boxes that were active, so calling this with nothing
				// shown sends nothing.
				Singleton<NGUIManager>.Instance.GimmicItemName(GimmicObj[i].name);
			}
		}
	}
	//-----------------------------------------
	//ギミックごとのゲームイベントが記録された物を引き渡す.
	public GimmicEventBase GetGimmicEvent(string name)
	{
		for (int i = 0; i < obj_group.Count; i++)
		{
			for (int j = 0; j < obj_group[i].eventlist.Count; j++)
			{	//名前が一致した場合はリターン.
				if (obj_group[i].eventlist[j].name == name)
				{
					return obj_group[i].eventlist[j];
				}
			}
		}
		
		//名前とギミックイベントが一致しない場合にはnullを返す.
		return null;
	}
}

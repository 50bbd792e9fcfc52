/*
 * Manages the close-up views that are the direct children of this object: each is hidden at Start,
 * can be shown by name, and all are hidden at once on close. On closing, a fixed table can swap
 * the current view for the view it was opened from. Awake gathers the ObjGroup components of
 * children and grandchildren so that GetGimmicEvent can look up an event by name. NGUIManager
 * drives the close-and-reopen order: RedisplayCheck must run while the current view is still
 * active, then GimmicUnDisp hides everything, then Redisplay shows the view named in GimmicUpName.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class GimmicGroup : MonoBehaviour 
{
	/// <summary>
	/// Filled in Start from the direct children in hierarchy order, so anything assigned in the
	/// Inspector is replaced.
	/// </summary>
	public GameObject[] GimmicObj;
	
	/// <summary>
	/// Written by RedisplayCheck with the view to return to and read by NGUIManager; Redisplay
	/// clears it once that view is shown.
	/// </summary>
	public string GimmicUpName = string.Empty;
	
	private string StageName = string.Empty;
	
	public List<ObjGroup> eventlist { get { return this.obj_group; } }
	/// <summary>
	/// Event groups in the order Awake finds them; GetGimmicEvent searches them in this order.
	/// </summary>
	private List<ObjGroup> obj_group = new List<ObjGroup>();

	void Awake()
	{
		//伝播する前に引数を積み込ませる事を目的にAwakeで走査.
		foreach (Transform t in transform.Cast<Transform>().OrderBy(t => t.name))
		{
			// Children are visited sorted by name, each followed by its own children sorted by
			// name. With children B and A the order is A, A's children, B, B's children.
			var group = t.GetComponent<ObjGroup>();
			// Contains keeps each ObjGroup only once. Only two levels are searched, so ObjGroups
			// deeper than grandchildren are not collected.
			if (group != null && !obj_group.Contains(group)) obj_group.Add(group);
			
			foreach (Transform inside in t.Cast<Transform>().OrderBy(c => c.name)){
				var insideObj = inside.GetComponent<ObjGroup>();
				if (insideObj != null && !obj_group.Contains(insideObj)) obj_group.Add(insideObj);
			}
		}
	}

	void Start()
	{
		// Every direct child becomes a close-up and starts hidden, so nothing shows until
		// GimmicDisp or Redisplay activates one.
		GimmicObj = new GameObject[transform.childCount];
		for(int i=0;i<GimmicObj.Length;i++)
		{
			GimmicObj[i] = transform.GetChild(i).gameObject;
			GimmicObj[i].SetActive(false);
		}
		// Drops the first two characters of the scene name, e.g. "st3" gives "3"; a name shorter
		// than two characters would throw.
		StageName = Application.loadedLevelName.Substring(2);
	}
	
	////////////////////////////////////////////////////////////////////////////////////////////////
	//GimmicUPに復帰させるかどうか.
	public bool RedisplayCheck()
	{
		//リターン値.
		bool RedisplayFlg = false;
		
		//どのギミックが上がってるのか調べる.
		for(int i=0;i<GimmicObj.Length;i++)
		{
			//今上がっているのはどれ？
			if(GimmicObj[i].activeSelf)
			{
				//GimmicUpにどの名前のギミックが上がってるのかを記録する.
				GimmicUpName = GimmicObj[i].name;
			}
		}

		// The active view's name is mapped to the view it was opened from, e.g. "Megane" becomes
		// "Desk" and true is returned. Names not in the table return false and leave GimmicUpName
		// holding the active name. If several children are active the last one in the array wins,
		// and if none is active the previous value is tested again.
		if(GimmicUpName == "MedicineBoxTenkey"){
			GimmicUpName = "Ivy";
			return true;
		}
		if(GimmicUpName == "MapHint" || GimmicUpName == "MapBoxTenkey"){
			GimmicUpName = "MapBox";
			return true;
		}
		if(GimmicUpName == "Weight" || GimmicUpName == "WoodBox"){
			GimmicUpName = "Shelf3";
			return true;
		}
		if(GimmicUpName == "Megane"){
			GimmicUpName = "Desk";
			return true;
		}
		if(GimmicUpName == "DrawerTenkey"){
			GimmicUpName = "Shelf1";
			return true;
		}
		if(GimmicUpName == "WoodBoxTenkey"){
			GimmicUpName = "WoodBox";
			return true;
		}
		if(GimmicUpName == "ToolBoxTenkey"){
			GimmicUpName = "ToolBox";
			return true;
		}
		if(GimmicUpName == "CartWoodBox"){
			GimmicUpName = "Cart";
			return true;
		}
		// Mappings can chain: closing "CartWoodBoxTenkey" reopens "CartWoodBox", and closing that
		// one later reopens "Cart".
		if(GimmicUpName == "CartWoodBoxTenkey"){
			GimmicUpName = "CartWoodBox";
			return true;
		}
		if(GimmicUpName == "ShelfBox"){
			GimmicUpName = "Shelf0";
			return true;
		}
		if(GimmicUpName == "ShelfBoxTenkey"){
			GimmicUpName = "ShelfBox";
			return true;
		}
		if(GimmicUpName == "LibShelfBox"){
			GimmicUpName = "LibShelf1";
			return true;
		}
		if(GimmicUpName == "LibShelfBoxTenkey"){
			GimmicUpName = "LibShelfBox";
			return true;
		}
		if(GimmicUpName == "SokoShelfBox" || GimmicUpName == "SokoHaisenBoxTenkey"){
			GimmicUpName = "SokoShelf";
			return true;
		}
		if(GimmicUpName == "ShelfBoxHint" || GimmicUpName == "SokoShelfBoxTenkey"){
			GimmicUpName = "SokoShelfBox";
			return true;
		}
		if(GimmicUpName == "ManholeTenkey"){
			GimmicUpName = "Manhole";
			return true;
		}
		if(GimmicUpName == "RagioUp"){
			GimmicUpName = "Ragio";
			return true;
		}
		
		//リターン.
		return RedisplayFlg;
	}
	
	public void Redisplay()
	{
		//GimmicUpName名が入力してあるかどうか調べる.
		for(int i=0;i<GimmicObj.Length;i++)
		{
			// Clearing the name after the first match stops any later child from matching the same
			// name.
			if(GimmicObj[i].name == GimmicUpName)
			{
				GimmicObj[i].SetActive(true);
				GimmicUpName = string.Empty;
			}
		}
		// Called even when no child matched, so the close-up UI state, sound and banners are
		// restored regardless.
		Singleton<NGUIManager>.Instance.GimmicDisp();
	}
	////////////////////////////////////////////////////////////////////////////////////////
	
	public void GimmicDisp(string Name)
	{
		// Only the first child with that name is activated, and views that are already active stay
		// active, so callers hide the previous view first.
		for(int i=0;i<GimmicObj.Length;i++)
		{
			if(GimmicObj[i].name == Name)
			{
				GimmicObj[i].SetActive(true);
				break;
			}
		}
	}
	
	public void GimmicUnDisp()
	{
		// Hides every active child and leaves GimmicUpName untouched.
		for(int i=0;i<GimmicObj.Length;i++)
		{
			if(GimmicObj[i].activeSelf)
			{
				GimmicObj[i].SetActive(false);
			}
		}
	}
	
	//-----------------------------------------
	//ギミックごとのゲームイベントが記録された物を引き渡す.
	public GimmicEventBase GetGimmicEvent(string name)
	{
		// Returns the first event whose object name matches, searching groups in Awake's sorted
		// order and each group's eventlist in its own order. Returns null when nothing matches or
		// the list is empty.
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

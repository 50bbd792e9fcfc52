/*
 * Collects ObjGroup components from its children and grandchildren in name order, then finds
 * gimmick events across those groups by name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// ObjGroupと、その上のclass.
/// NGUI_Textの代替として、HashTableの導入.
public class StageGroup : MonoBehaviour {
	private List<ObjGroup> obj_group					= new List<ObjGroup>();
	private Dictionary<string,GimmicEventBase> _eventlist 	= new Dictionary<string,GimmicEventBase>();

	public List<ObjGroup> eventlist { get { return obj_group; } }
	public Dictionary<string,GimmicEventBase> EventList { get { return _eventlist; }}

	void Awake(){
		// Same walk as ObjGroup.Awake: children sorted by name, each before its own children, with
		// duplicates skipped.
		var level1child = this.transform.Cast<Transform>().OrderBy(t=>t.name);
		foreach(var child in level1child)
		{
			var obj = child.GetComponent<ObjGroup>();
			
			if(obj != null)
			{
				if(!obj_group.Contains(obj))
				{
					obj_group.Add(obj);
				}
			}

			var layer2childs = child.Cast<Transform>().OrderBy(t=>t.name);
			foreach(var grandchild in layer2childs)
			{
				obj = grandchild.GetComponent<ObjGroup>();
				if(obj != null)
				{
					if(!obj_group.Contains(obj))
					{
						obj_group.Add( obj );
					}
				}

			}

		}
	}

	/// <summary>
	/// Searches the groups and then their events in collected order, matching the GameObject name.
	/// The first match wins, and null means no match.
	/// </summary>
	public GimmicEventBase GetGimmicEvent(string name)
	{
		for(int i=0; i<obj_group.Count; i++)
		{
			for(int j=0; j<obj_group[i].eventlist.Count; j++)
			{
				if(obj_group[i].eventlist[j].name == name)
					return obj_group[i].eventlist[j];
			}
		}
		return null;
	}


	public GimmicEventBase _GetGimmicEvent(string name)
	{
		// A plain Dictionary lookup, so a missing name throws KeyNotFoundException instead of
		// returning null.
		return this._eventlist[name];
	}
	
}

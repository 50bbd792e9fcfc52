/*
 * Gathers the GimmicEventBase components of its children and grandchildren into eventlist, which
 * StageGroup.GetGimmicEvent searches by name.
 */
using UnityEngine;
using System.Linq;

using System.Collections.Generic;

/// STEPやゲートなど、複数classを纏めるクラス.
/// MultiSceneに対応したclass
public class ObjGroup : MonoBehaviour {

	private List<GimmicEventBase> gimmic_group = new List<GimmicEventBase>();
	public List<GimmicEventBase> eventlist { get { return gimmic_group; } }

	void Awake(){
		// Children are visited in name order compared as strings, so "Step10" comes before
		// "Step2". Each child comes before its own children, and a component already in the list
		// is not added again.
		var level1child = this.transform.Cast<Transform>().OrderBy(t=>t.name);
		foreach(var child in level1child)
		{
			var evtbase = child.GetComponent<GimmicEventBase>();
			if(evtbase != null)
			{
				if(!gimmic_group.Contains(evtbase))
				{
					gimmic_group.Add(evtbase);
				}
			}

			var layer2childs = child.Cast<Transform>().OrderBy(t=>t.name);
		
			foreach(var grandchild in layer2childs)
			{
				evtbase = grandchild.GetComponent<GimmicEventBase>();				
				if(evtbase != null)
				{
					if(!gimmic_group.Contains(evtbase))
					{
						gimmic_group.Add( evtbase );
					}
				}

			}

		}
	}
}

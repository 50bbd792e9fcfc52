/*
 * Turns left-mouse input into tap effects and button events, but only after InitEnd has been
 * called, which NGUI_Cutin does when the opening cut-in ends. Each frame the pointer is converted
 * to world space with the View Camera and checked against 2D colliders on taplayers. A press
 * forwards ButtonDown to the GimmicEventBase on the hit object, and every press also spawns the
 * TouchBase effect at the pointer.
 */
using UnityEngine;

//--------------------------------------------
//タップイベントの取得と送出をします.
public class InputEventTrigger : MonoBehaviour {
	
	public LayerMask taplayers;
	
	private Camera viewcamera;
	
	private bool init = false;
	
	[SerializeField]
	private GameObject tapprefab;
	
	void Awake()
	{
		// Requires an object named "View Camera" with a Camera in the scene; Awake throws
		// otherwise.
		viewcamera = GameObject.Find("View Camera").GetComponent<Camera>();
	}
	
	//カットインが終わったら
	public void InitEnd()
	{
		init = true;
	}
	
	void Update()
	{
		// Input is ignored until InitEnd sets init, so taps during the cut-in do nothing.
		if(init)
		{
			UpdateButton();
		}
	}
	
	//タップイベント.
	public void TapEffect()
	{
		Vector3 TapPos = Vector3.zero;
		TapPos = this.viewcamera.ScreenToWorldPoint(Input.mousePosition);
		
		//タップ用のアニメーションオブジェクトを生生成しちゅう.
		GameObject TouchBase = (GameObject)Instantiate(Resources.Load("TouchBase"), Vector3.zero, Quaternion.identity);
		//エフェクトの座標をいじる
		TouchBase.transform.position = TapPos;
	}
	
	//----------------------------
	//ボタンのクリックイベント.
	private void UpdateButton()
	{
		// MouseTap runs every frame so that hold and release are also seen, while the effect is
		// spawned only on the frame the button goes down.
		MouseTap();
		if( Input.GetMouseButtonDown(0) )
		{
			TapEffect();
		}
	}
	private void MouseTap()
	{
		Vector3 MousePos = this.viewcamera.ScreenToWorldPoint(Input.mousePosition);
		
		
		// OverlapPoint only checks that something is under the pointer. The layer-filtered raycast,
		// of length 0, then picks the target under it, so a hit on a layer outside taplayers is dropped.
		Collider2D col = Physics2D.OverlapPoint(MousePos);
		if (col != null)
		{
			RaycastHit2D hit = Physics2D.Raycast(MousePos, -Vector2.up, 0, taplayers);
			if (hit)
			{
				// Down is tested first: on the press frame GetMouseButton is also true, so only
				// ButtonDown fires then. GetMouseButtonUp is reached on the release frame, when
				// GetMouseButton is already false.
				if (Input.GetMouseButtonDown(0))
				{
					this.ButtonDown(hit.transform);
				}
				else if (Input.GetMouseButton(0))
				{
					this.ButtonMove(hit.transform);
				}
				else if (Input.GetMouseButtonUp(0))
				{
					this.ButtonUp(hit.transform);
				}
			}
		}
	}
	
	private void DeviceTap()
	{
		int touchsCount = Input.touches.Length;
		
		if (Input.touches.Length == 0)
		{
			return; // SKIP
		}
		
		for (int i = 0; i < touchsCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			
			Vector3 TouchPos = this.viewcamera.ScreenToWorldPoint(touch.position);
			
			
			Collider2D col = Physics2D.OverlapPoint(TouchPos);
			if (col != null)
			{
				RaycastHit2D hit = Physics2D.Raycast(TouchPos, -Vector2.up, 0, taplayers);
				if (hit)
				{
					// Each touch is handled on its own; the Stationary and Canceled phases fire
					// nothing.
					if (touch.phase == TouchPhase.Began)
					{
						this.ButtonDown(hit.transform);
					}
					else if (touch.phase == TouchPhase.Moved)
					{
						this.ButtonMove(hit.transform);
					}
					else if (touch.phase == TouchPhase.Ended)
					{
						this.ButtonUp(hit.transform);
					}
				}
			}
		}
	}
	
	private void ButtonDown(Transform other)
	{
		// Objects hit without a GimmicEventBase are ignored.
		if(other.gameObject.GetComponent<GimmicEventBase>())
		{
			GimmicEventBase gimmic = other.gameObject.GetComponent<GimmicEventBase>();
			gimmic.ButtonDown();
		}
	}
	private void ButtonUp(Transform other)
	{

	}
	private void ButtonMove(Transform other)
	{
		
	}
}

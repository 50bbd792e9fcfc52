/*
 * Wraps a tappable object's down and up callbacks. ButtonDown plays an attached ButtonTweenScale
 * if one is present and runs DownEvent. When an UpObj is also set, it hides the group's gimmicks,
 * shows UpObj and reports its name to GM_Base and NGUIManager. ButtonUp only runs UpEvent.
 */
using UnityEngine;
using System;

public class GimmicEventBase : MonoBehaviour {

    #region Property

    private GimmicGroup gimmic;
    [SerializeField]
    private GameObject UpObj;

	#endregion

	#region Event

    public Action DownEvent { get; set; }
    public Action UpEvent { get; set; }
	
    #endregion
    
    protected virtual void Awake() {}

    protected virtual void Start() 
    {
        gimmic = GameObject.FindGameObjectWithTag("GimmicGroup").GetComponent<GimmicGroup>();
    }

    // Touch ( Event Save )
    public virtual void ButtonDown()
    {
        ButtonTweenScale tween = gameObject.GetComponent<ButtonTweenScale>();
        if (null != tween) tween.StarUp();

        if( null != DownEvent )
        {
            DownEvent();            

            // UpObj opens only when DownEvent is assigned, and only after it has run.
            if( null != UpObj )
            {
                gimmic.GimmicUnDisp();
                UpObj.SetActive(true);
                GM_Base.Instance.GimmicDisp(UpObj.name);
                NGUIManager.Instance.GimmicDisp();
            }
        } 
    }

    //  Release ( Event Run )
    public virtual void ButtonUp()
    {
        if (UpEvent != null)
        {
            UpEvent();
        }
    }
}

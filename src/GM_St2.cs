/*
 * Runs a stage with one timed scene and a chain of three puzzles. Closing intro texts 23 and 24
 * fades the arm overlay in; closing texts 25 to 27 fades it out and enables the right button.
 * Scissors from Item[0] cut the ivy, which turns on the medicine box tenkey. SlideCheck tracks
 * which of three slide bars are in place; when all three are, it opens the box and shows Item[1]'s
 * bandage. Taking the bandage shows text 31, and closing that text disables the right button and
 * starts ClearFead.
 */
using UnityEngine;
using System.Collections;

public class GM_St2 : GM_Base
{
    [SerializeField] private GameObject[] Item;
	[SerializeField] private GameObject MedicineBoxTenkey;				//医療箱のテンキー
    [SerializeField] private SpriteRenderer IvyUp;						//ツタの上

    private bool ScissorsFlg;											//ハサミを使えるかどうか	
    /// <summary>
    /// Their colliders are disabled together once all slides are solved, so that nothing moves
    /// afterward.
    /// </summary>
    [SerializeField] private GameObject[] TenkeyBar;					//テンキー
    [SerializeField] private GameObject MedicineBox;						//医療箱
    [SerializeField] private GameObject MedicineBox2;					//医療箱

    [SerializeField] private GameObject ArmObj;							//ツタ
    [SerializeField] private SpriteRenderer ArmUp;						//ツタ
    [SerializeField] private SpriteRenderer ArmUpBG;						//ツタ
    [SerializeField] private SpriteRenderer ArmUpBG500;					//ツタ

    // Use this for initialization
    public override void Awake()
    {
        base.Awake();
    }
    public override void Start()
    {
        base.Start();

        //アイテム獲得処理
        gimmic_group.GetGimmicEvent("IvyUp").DownEvent = IvyUpTap;
        gimmic_group.GetGimmicEvent("MedicineBoxTenkey").DownEvent = MedicineBoxTenkeyTap;
        stage_group.GetGimmicEvent("Item0").DownEvent = ItemGet0;
        gimmic_group.GetGimmicEvent("Item1").DownEvent = ItemGet1;

        MedicineBoxUpObj[0].SetActive(true);
    }
    public override void StartFeadEnd()
    {
        NGUIManager.Instance.TextDisp(23);
    }

    /// <summary>
    /// Each closed text number starts the next step. Text 25 is shown by ArmDisp at the end of its
    /// fade, and text 31 by ItemGet1.
    /// </summary>
    public override void TextUnDisp(int TextNo)
    {
        if (TextNo == 23)
            NGUIManager.Instance.TextDisp(24);
        if (TextNo == 24)
            StartCoroutine(ArmDisp());
        if (TextNo == 25)
            NGUIManager.Instance.TextDisp(26);
        if (TextNo == 26)
            NGUIManager.Instance.TextDisp(27);
        if (TextNo == 27)
            StartCoroutine(ArmUnDisp());
        if (TextNo == 31)
        {
            toolB.RightBtn.collider2D.enabled = false;
            toolB.RightBtn.GetComponent<UISprite>().enabled = false;
            StartCoroutine(ClearFead());
        }
    }
    //ツタを退かす
    private IEnumerator ArmDisp()
    {
        // Fades ArmUp and ArmUpBG500 up to 1, and ArmUpBG only up to 0.7, over 0.3 s. Then it
        // shows text 25, which carries on the chain in TextUnDisp.
        AudioController.Play("アップ");
        ArmObj.SetActive(true);
        

        float starttime = Time.timeSinceLevelLoad;//時間
        float diff = Time.timeSinceLevelLoad - starttime;//時間差分

        float interval = 0.3f;
        float alpha;//色
        float alpha1;//色
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);
            alpha1 = Mathf.Lerp(0.0f, 0.7f, diff / interval);
            ArmUp.SetColor(alpha);
            ArmUpBG.SetColor(alpha1);
            ArmUpBG500.SetColor(alpha);

            yield return null;
        }

        NGUIManager.Instance.TextDisp(25);
    }
    /// <summary>
    /// The mirror of ArmDisp: it fades from the same end values down to 0. Only then does it hide
    /// ArmObj and enable the right button.
    /// </summary>
    private IEnumerator ArmUnDisp()
    {
        AudioController.Play("アップ");
        float starttime = Time.timeSinceLevelLoad;//時間
        float diff = Time.timeSinceLevelLoad - starttime;//時間差分

        float interval = 0.3f;
        float alpha;//色
        float alpha1;//色
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);
            alpha1 = Mathf.Lerp(0.7f, 0.0f, diff / interval);
            ArmUp.SetColor(alpha);
            ArmUpBG.SetColor(alpha1);
            ArmUpBG500.SetColor(alpha);

            yield return null;
        }

        ArmObj.SetActive(false);
        toolB.RightBtn.collider2D.enabled = true;
        toolB.RightBtn.GetComponent<UISprite>().enabled = true;
    }

    /// <summary>
    /// There is one flag per slide bar, set by SlideCheck. The no argument must be 0, 1 or 2.
    /// </summary>
    private bool[] SlideClear = new bool[3];

    private bool clearok = false;//クリア後処理済み判定

    //スライドの位置判定
    public void SlideCheck(int no, bool flg)
    {
        // After the first full clear, every call returns at once, so the clear steps cannot run
        // twice.
        if (clearok)//既にクリア後処理をしていたら
            return;

        // A false report clears that bar's flag. The total is counted only on true reports: for
        // example, with bars 0 and 1 already true, a true report for bar 2 makes the count 3 and
        // clears the puzzle.
        SlideClear[no] = flg;

        if (flg)//クリア判定確認
        {
            int clearnum = 0;//クリア判定用
            for (int i = 0; i < SlideClear.Length; i++)
            {
                if (SlideClear[i])
                    clearnum++;
            }

            if (clearnum == SlideClear.Length)
            {
                clearok = true;//クリア後処理をしたことにする
                //クリア時処理

                for (int i = 0; i < TenkeyBar.Length; i++)
                {
                    TenkeyBar[i].collider2D.enabled = false;
                }
				MedicineBoxTenkey.collider2D.enabled = false;

                StartCoroutine(SlideClearOK());
            }
        }
    }
    /// <summary>
    /// Closes the gimmick view and waits 0.5 s twice, with the close button hidden. It then sets
    /// GimmicName to "Ivy" before calling the base MedicineBoxUpTap0.
    /// </summary>
    private IEnumerator SlideClearOK()
    {
        toolB.UpCloseBtn.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        NGUIManager.Instance.GimmicUnDisp();
        toolB.UpCloseBtn.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        GimmicName = "Ivy";
        base.MedicineBoxUpTap0();

        AudioController.Play("正解");
        NGUIManager.Instance.TextDisp(30);
    }

    private void MedicineBoxTenkeyTap()
    {
        TextForcingClose();
    }

    private IEnumerator IvyUpUnDisp()
    {
        // The collider is disabled first, so the ivy cannot be tapped again while it fades over
        // 0.3 s.
        IvyUp.collider2D.enabled = false;

        float starttime = Time.timeSinceLevelLoad;//時間
        float diff = Time.timeSinceLevelLoad - starttime;//時間差分

        float interval = 0.3f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);
			IvyUp.color = new Color(1.0f, 1.0f, 1.0f, alpha);

            yield return null;
        }

        // The medicine box tenkey can be tapped only after the ivy is gone, and the box object is
        // swapped for its second version.
        MedicineBoxTenkey.collider2D.enabled = true;
        ScissorsFlg = true;//ハサミを使えるかどうか
        MedicineBox.SetActive(false);
        MedicineBox2.SetActive(true);
    }
    /// <summary>
    /// Looks for the scissors the same way the glove is found in the other stage. The scissors are
    /// deleted when the ivy is cut; without them, text 28 is shown.
    /// </summary>
    private void IvyUpTap()
    {
        //インベントリにあるかを判定

        bool scissors_flg = false;	//あるかどうか判定用

        //使うアイテム用
        for (int i = 0; i < toolT.ItemBox.Length; i++)
            if (toolT.ItemPushFlg[i])		//もっているかどうか
                if (toolT.SpriteName[i] == "item_scissors_s")	//ハサミだったら
                    scissors_flg = true;

        if (scissors_flg)
        {
            AudioController.Play("ハサミ");
            NGUIManager.Instance.ItemDelete("item_scissors_s");
            StartCoroutine(IvyUpUnDisp());
        }
        else
        {
            NGUIManager.Instance.TextDisp(28);
        }
    }
    //ここよりしたアイテム獲得処理

    //ハサミ
    private void ItemGet0()
    {
        Item[0].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_scissors_s");
        NGUIManager.Instance.TextDisp(29);
    }
    //包帯
    private void ItemGet1()
    {
        // The inventory is locked and GimmicName is cleared before text 31. Closing that text ends
        // the stage, so nothing else can be tapped in between.
        for (int i = 0; i < toolT.UseItemBox.Length; i++)
        {
            toolT.UseItemBox[i].collider2D.enabled = false;
        }
        Item[1].gameObject.SetActive(false);
        NGUIManager.Instance.ItemGet("item_bandage_s");
		GimmicName = "";

        NGUIManager.Instance.TextDisp(31);
    }
}

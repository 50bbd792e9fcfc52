/*
 * Runs one stage's puzzle scene. Start wires tap handlers on the stage, item and gimmick groups
 * and locks the item boxes; StartFeadEnd then plays a door slide and a brightening that end with
 * text 157. TextUnDisp chains 157 to 158 and unlocks inventory and navigation once 158 closes. The
 * pencil and compass are combined into item_compass_02_s, which reveals the two circles when
 * selected. A three-digit keypad keeps its digits in SolveCnt and opens the shelf box when they
 * equal AnswerInt; taking Item3 locks navigation and shows text 164, whose closing starts
 * ClearFead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 昭和-２３号倉庫
public class GM_St13 : GM_Base
{
    [ SerializeField ]
    GameObject[]    DiaryObj;
    [ SerializeField ]
    SpriteRenderer[]    Item;
    [ SerializeField ]
    SpriteRenderer[]    Circleobj;
    [ SerializeField ]
    GameObject  SokoShelfBoxTenkeyObj;
    [ SerializeField ]
    GameObject  ShelfBoxHintObj;
    [ SerializeField ]
    GameObject  SokoShelfBoxOpenObj;
    [ SerializeField ]
    GameObject  TenkeyOkBtn;
    /// <summary>
    /// Indices 0–2 are the up buttons of keypad columns 0–2 and indices 3–5 their down buttons,
    /// matching btnno in TenkeyTap.
    /// </summary>
    [ SerializeField ]
    SpriteRenderer[]    TenkeyBtn;
    /// <summary>
    /// One digit display per keypad column, indexed like SolveCnt; the sprite is chosen by the
    /// digit's text.
    /// </summary>
    [ SerializeField ]
    tk2dSprite[]    Number;
    /// <summary>
    /// Lamp[0] is hidden and Lamp[1] shown when the entered code matches.
    /// </summary>
    [ SerializeField ]
    GameObject[]    Lamp;
    [ SerializeField ]
    GameObject  MapBtn;
    [ SerializeField ]
    SpriteRenderer  BaseBG;
    /// <summary>
    /// Brightened in step with BaseBG during the opening sequence.
    /// </summary>
    [ SerializeField ]
    SpriteRenderer[]    BaseSwich;
    /// <summary>
    /// DoorObj is slid out and hidden first; DoorCollider stays active until the brightening has
    /// also finished.
    /// </summary>
    [ SerializeField ]
    GameObject  DoorObj;
    [ SerializeField ]
    GameObject  DoorCollider;
    // ボタンワンプッシュ用
    bool    btnpush = false;
    // 仕様回数用
    int[]   SolveCnt = new int[ 3 ];
    // テンキー正解用int
    int[]   AnswerInt = new int[ 3 ]{ 4, 1, 2 };

    public override void Awake()
    {
        base.Awake();
    }

    public override void Start()
    {
        base.Start();
        // 日記のゲット
        toolT.DiaryGet( "item_diary_s", false );
        // 初期
        toolB.StageState = 7;
        toolB.StageMove( 0 );

        // イベントの追加
        stage_group.GetGimmicEvent( "Rock" ).DownEvent = RockTap;

        gimmic_item_group.GetGimmicEvent( "Diary0" ).DownEvent = DiaryChange;
        gimmic_item_group.GetGimmicEvent( "Diary1" ).DownEvent = Diary1Read;
        gimmic_item_group.GetGimmicEvent( "Pencil" ).DownEvent = PencilTap;
        gimmic_item_group.GetGimmicEvent( "Compass" ).DownEvent = CompassTap;
        gimmic_item_group.GetGimmicEvent( "Circle0" ).DownEvent = CircleTap0;
        gimmic_item_group.GetGimmicEvent( "Circle1" ).DownEvent = CircleTap1;

        gimmic_group.GetGimmicEvent( "SokoShelfBox" ).DownEvent = SokoShelfBoxUp;
        gimmic_group.GetGimmicEvent( "SokoShelfBoxTenkey" ).DownEvent = SokoShelfBoxTenkeyUp;
        gimmic_group.GetGimmicEvent( "ShelfBoxHint" ).DownEvent = SokoShelfBoxHintTap;

        gimmic_group.GetGimmicEvent( "TenkeyBtn0" ).DownEvent = TenkeyTap0;
        gimmic_group.GetGimmicEvent( "TenkeyBtn1" ).DownEvent = TenkeyTap1;
        gimmic_group.GetGimmicEvent( "TenkeyBtn2" ).DownEvent = TenkeyTap2;
        gimmic_group.GetGimmicEvent( "TenkeyBtn3" ).DownEvent = TenkeyTap3;
        gimmic_group.GetGimmicEvent( "TenkeyBtn4" ).DownEvent = TenkeyTap4;
        gimmic_group.GetGimmicEvent( "TenkeyBtn5" ).DownEvent = TenkeyTap5;
        gimmic_group.GetGimmicEvent( "TenkeyOkBtn" ).DownEvent = TenkeyOkBtnTap;

        gimmic_group.GetGimmicEvent( "BoardNail0" ).DownEvent = BoardNailTap;
        gimmic_group.GetGimmicEvent( "BoardNail1" ).DownEvent = BoardNailTap;
        gimmic_group.GetGimmicEvent( "BoardNail2" ).DownEvent = BoardNailTap;
        gimmic_group.GetGimmicEvent( "BoardNail3" ).DownEvent = BoardNailTap;

        // Item0 hangs on stage_group, while Item1–3 hang on gimmic_group.
        stage_group.GetGimmicEvent( "Item0" ).DownEvent = ItemGet0;
        gimmic_group.GetGimmicEvent( "Item1" ).DownEvent = ItemGet1;
        gimmic_group.GetGimmicEvent( "Item2" ).DownEvent = ItemGet2;
        gimmic_group.GetGimmicEvent( "Item3" ).DownEvent = ItemGet3;
        MedicineBoxUpObj[0].SetActive( true );

        // These item box colliders stay off until text 158 is closed in TextUnDisp.
        for( int a = 0; a < toolT.UseItemBox.Length; a++ ){
            toolT.UseItemBox[a].collider2D.enabled = false;
        }
    }

    public override void StartFeadEnd()
    {
        AudioController.Play( "鍵" );
        StartCoroutine( DoorSlide() );
    }

    IEnumerator DoorSlide()
    {
        // Waits one frame before the start time is sampled.
        yield return 0;
        // 開扉演出
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        Vector3 pos = DoorObj.transform.localPosition;

        float interval = 1.5f;
        // Lerp clamps its factor to 1, so the last pass, where diff slightly exceeds 1.5, still
        // leaves the door at x 17; at diff 0.75 it is at 3.2 + 0.5 × 13.8 = 10.1.
        while( diff <= interval )
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float move = Mathf.Lerp( 3.2f, 17.0f, diff / interval );
            DoorObj.transform.localPosition = new Vector3( move, pos.y, pos.z );

            yield return 0;
        }
        
        DoorObj.SetActive( false );

        // 背景の明るさ変更
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        interval = 1.0f;
        // Only the RGB channels rise from 0.588 to 1 while alpha stays 1; at diff 0.5 each channel
        // is 0.794.
        while( diff <= interval )
        {
            diff = Time.timeSinceLevelLoad - starttime;
            // 徐々に明るく
            float alpha = Mathf.Lerp( 0.588f, 1.0f, diff / interval );
            BaseBG.color = new Color( alpha, alpha, alpha, 1.0f );
            for( int i = 0; i < BaseSwich.Length; i++ ){
                BaseSwich[i].color = new Color( alpha, alpha, alpha, 1.0f );
            }
            yield return 0;
        }

        DoorCollider.SetActive( false );

        // テキスト
        NGUIManager.Instance.TextDisp( 157 );
    }

    public override void TextUnDisp( int TextNo )
    {
        // Closing text 157 opens text 158, so the opening is a two-text sequence.
        if( TextNo == 157 ){
            NGUIManager.Instance.TextDisp( 158 );
        }
        if( TextNo == 158 ){
            // Re-enables the item boxes locked in Start and turns on the arrow buttons and the map
            // button.
            for( int a = 0; a < toolT.UseItemBox.Length; a++ ){
                toolT.UseItemBox[a].collider2D.enabled = true;
            }
            toolB.RightBtn.collider2D.enabled = true;
            toolB.RightBtn.GetComponent< UISprite >().enabled = true;
            toolB.LeftBtn.collider2D.enabled = true;
            toolB.LeftBtn.GetComponent< UISprite >().enabled = true;
            MapBtn.collider2D.enabled = true;
        }

        // Text 164 comes only from ItemGet3; closing it hides the gimmick view and starts
        // ClearFead.
        if( TextNo == 164 ){
            NGUIManager.Instance.GimmicUnDisp();
            StartCoroutine( ClearFead() );
        }
    }

    /// <summary>
    /// Locks the close button and item boxes for about one second: after 0.5 s the gimmick view
    /// closes, after another 0.5 s the keypad object is swapped for the open shelf box, then the
    /// close button and item boxes return.
    /// </summary>
    IEnumerator SokoShelfBoxTenkeyClear()
    {
        toolB.UpCloseBtn.SetActive( false );
        for( int i = 0; i < toolT.UseItemBox.Length; i++ ){
            toolT.UseItemBox[i].collider2D.enabled = false;
        }
        yield return new WaitForSeconds( 0.5f );
        NGUIManager.Instance.GimmicUnDisp();
        toolB.UpCloseBtn.SetActive( false );
        yield return new WaitForSeconds( 0.5f );
        AudioController.Play( "正解" );
        SokoShelfBoxTenkeyObj.SetActive( false );
        SokoShelfBoxOpenObj.SetActive( true );
        toolB.UpCloseBtn.SetActive( true );
        for( int i = 0; i < toolT.UseItemBox.Length; i++ ){
            toolT.UseItemBox[i].collider2D.enabled = true;
        }

    }

    IEnumerator TenkeyClearCheck()
    {
        // Dropped while a digit tap or an earlier check still holds btnpush.
        if( btnpush == false ){
            btnpush = true;
        } else {
            yield break;
        }
        AudioController.Play( "テンキー" );

        // 正解条件満たしてるか１つずつチェック
        int clearnum = 0;
        // Compares column by column; clearnum reaches 3 only when SolveCnt is exactly {4, 1, 2}.
        for( int i = 0; i < AnswerInt.Length; i++ ){
            if( SolveCnt[i] == AnswerInt[i] ){
                clearnum++;
            }
        }
        // 全部正解ならクリア
        if( clearnum == AnswerInt.Length ){
            // On success every keypad collider, the hint and the OK button are turned off, so the
            // solved keypad can no longer be tapped.
            SokoShelfBoxTenkeyObj.collider2D.enabled = false;
            ShelfBoxHintObj.collider2D.enabled = false;
            Lamp[0].SetActive( false );
            Lamp[1].SetActive( true );
            TenkeyOkBtn.collider2D.enabled = false;
            for( int i = 0; i < TenkeyBtn.Length; i++ ){
                TenkeyBtn[i].collider2D.enabled = false;
            }
            AudioController.Play( "正解" );
            StartCoroutine( SokoShelfBoxTenkeyClear() );
        }
        else {
            // On a wrong code the flag is released for another try; the entered digits are kept.
            NGUIManager.Instance.TextDisp( (int)CSVData3.Conversation.TenkeyDifferent );
            btnpush = false;
            yield break;
        }
    }
    
    void TenkeyOkBtnTap()
    {
        StartCoroutine( TenkeyClearCheck() );
    }

    /// <summary>
    /// No is the keypad column 0–2; Place "T" counts the digit up and "B" counts it down.
    /// </summary>
    IEnumerator TenkeyTap( int No, string Place )
    {
        if ( btnpush == false ){
            btnpush = true;
        } else {
            yield break;
        }

        AudioController.Play( "テンキー" );

        int btnno = No;

        // Down buttons sit at TenkeyBtn indices 3–5, so column 1 down is index 4.
        if( Place == "B" ){
            btnno = No + 3;
        }

        // While the tap is handled, every keypad button except the pressed one is disabled.
        for( int i = 0; i < TenkeyBtn.Length; i++ ){
            if( i != btnno ){
                TenkeyBtn[i].collider2D.enabled = false;
            }
        }
        TextForcingClose();

        if( Place == "T" ){
            SolveCnt[No]++;
        }
        if( Place == "B" ){
            SolveCnt[No]--;
        }

        // Keeps each digit within 0–9: 9 counted up becomes 10 and then 0, and 0 counted down
        // becomes -1 and then 9. From 0, a digit reaches 4 with four up taps or six down taps.
        if( SolveCnt[ No ] == 10 ){
            SolveCnt[ No ] = 0;
        }
        if( SolveCnt[ No ] == -1 ){
            SolveCnt[ No ] = 9;
        }

        Number[No].SetSprite( SolveCnt[ No ].ToString() );

        // Taps during this 0.15 s hold are dropped by btnpush; afterwards the flag clears and all
        // keypad buttons are re-enabled.
        yield return new WaitForSeconds( 0.15f );

        btnpush = false;
        for( int i = 0; i < TenkeyBtn.Length; i++ ){
            TenkeyBtn[i].collider2D.enabled = true;
        }
    }

    void TenkeyTap0()
    {
        StartCoroutine( TenkeyTap( 0, "T" ) );
    }
    
    void TenkeyTap1()
    {
        StartCoroutine( TenkeyTap( 1, "T" ) );
    }
    
    void TenkeyTap2()
    {
        StartCoroutine( TenkeyTap( 2, "T" ) );
    }
    
    /// <summary>
    /// TenkeyTap3–5 are the down direction of columns 0–2.
    /// </summary>
    void TenkeyTap3()
    {
        StartCoroutine( TenkeyTap( 0, "B" ) );
    }
    
    void TenkeyTap4()
    {
        StartCoroutine( TenkeyTap( 1, "B" ) );
    }
    
    void TenkeyTap5()
    {
        StartCoroutine( TenkeyTap( 2, "B" ) );
    }    

    void SokoShelfBoxHintTap()
    {
        NGUIManager.Instance.TextDisp( 159 );
    }

    void SokoShelfBoxTenkeyUp()
    {

    }

    void SokoShelfBoxUp()
    {

    }

    IEnumerator CircleTap( int No )
    {
        bool itemok = false;
        // ItemBox, ItemPushFlg and SpriteName are read as parallel arrays; the circle appears only
        // if a pushed slot holds the combined compass.
        for( int i = 0; i < toolT.ItemBox.Length; i++ ){
            if( toolT.ItemPushFlg[i] && toolT.SpriteName[i] == "item_compass_02_s" ){
                itemok = true;
            }
        }
        if( itemok == true ){
            AudioController.Play( "ボタン" );
            // The collider is turned off before fading, so the revealed circle cannot be tapped
            // again.
            Circleobj[No].collider2D.enabled = false;
            // フェードイン演出
            float starttime = Time.timeSinceLevelLoad;
            float diff = Time.timeSinceLevelLoad - starttime;
            float interval = 0.8f;
            while( diff <= interval )
            {
                diff = Time.timeSinceLevelLoad - starttime;
                // Alpha rises from 0 to 1 over 0.8 s; at 0.4 s it is 0.5. Text 163 follows the
                // fade.
                float alpha = Mathf.Lerp( 0.0f, 1.0f, diff / interval );
                Circleobj[No].color = new Color( 1, 1, 1, alpha );
                yield return 0;
            }
            // テキスト
            NGUIManager.Instance.TextDisp( 163 );
        }
    }

    void CircleTap0()
    {
        StartCoroutine( CircleTap( 0 ) );
    }
    
    void CircleTap1()
    {
        StartCoroutine( CircleTap( 1 ) );
    }
    

    /// <summary>
    /// Removes both parts, adds the combined item, then shows text 162.
    /// </summary>
    void CompassDokking()
    {
        NGUIManager.Instance.ItemDelete( "item_pencil_s" );
        NGUIManager.Instance.ItemDelete( "item_compass_s" );
        NGUIManager.Instance.ItemGet( "item_compass_02_s" );
        NGUIManager.Instance.TextDisp( 162 );
    }

    void CompassTap()
    {
        // The compass is combined when tapped while the pencil is the pushed item; PencilTap is
        // the mirror case.
        for( int a = 0; a < toolT.ItemBox.Length; a++ ){
            if( toolT.ItemPushFlg[a] == true &&
                toolT.SpriteName[a] == "item_pencil_s" ){
                CompassDokking();
            }
        }
    }

    void PencilTap()
    {
        for( int a = 0; a < toolT.ItemBox.Length; a++ ){
            if( toolT.ItemPushFlg[a] == true &&
                toolT.SpriteName[a] == "item_compass_s" ){
                CompassDokking();
            }
        }
    }

    void BoardNailTap()
    {
        NGUIManager.Instance.TextDisp( 186 );
    }

    void RockTap()
    {
        NGUIManager.Instance.TextDisp( (int)CSVData3.Conversation.Pise0044 );
    }

    public override void RagioTap()
    {
        NGUIManager.Instance.TextDisp( 261 );
    }

    /// <summary>
    /// Swaps the diary from its first object to its second.
    /// </summary>
    void DiaryChange()
    {
        AudioController.Play( "ページめくり" );
        DiaryObj[0].SetActive( false );
        DiaryObj[1].SetActive( true );
    }

    void Diary1Read()
    {
        AudioController.Play( "ページめくり" );
        NGUIManager.Instance.DiaryPageDisp();
    }

    /// <summary>
    /// Closing the diary view restores the first object, so the next opening starts there again.
    /// </summary>
    public override void GimmicItemUnDisp( string Name )
    {
        if( Name == "item_diary_s" ){
            DiaryObj[0].SetActive( true );
            DiaryObj[1].SetActive( false );
        }
    }

    /// <summary>
    /// Item0 yields item_memo_03_s with text 95.
    /// </summary>
    void ItemGet0()
    {
        Item[0].gameObject.SetActive( false );
        NGUIManager.Instance.ItemGet( "item_memo_03_s" );
        NGUIManager.Instance.TextDisp( 95 );
    }
    
    /// <summary>
    /// Item1 gives the compass half of the combination and Item2 the pencil half.
    /// </summary>
    void ItemGet1()
    {
        Item[1].gameObject.SetActive( false );
        NGUIManager.Instance.ItemGet( "item_compass_s" );
        NGUIManager.Instance.TextDisp( 161 );
    }
    
    void ItemGet2()
    {
        Item[2].gameObject.SetActive( false );
        NGUIManager.Instance.ItemGet( "item_pencil_s" );
        NGUIManager.Instance.TextDisp( 160 );
    }
    
    /// <summary>
    /// Taking Item3 locks the map, item boxes and arrows and shows text 164; the stage continues
    /// only through TextUnDisp on 164.
    /// </summary>
    void ItemGet3()
    {
        AudioController.Play( "アイテムゲット" );
        Item[3].gameObject.SetActive( false );
        MapBtn.collider2D.enabled = false;
        for( int a = 0; a < toolT.UseItemBox.Length; a++ ){
            toolT.UseItemBox[a].collider2D.enabled = false;
        }
        toolB.LeftBtn.collider2D.enabled = false;
        toolB.RightBtn.collider2D.enabled = false;
        toolB.LeftBtn.GetComponent< UISprite >().enabled = false;
        toolB.RightBtn.GetComponent< UISprite >().enabled = false;
        NGUIManager.Instance.TextDisp( 164 );
    }
}

/*
 * Drives one stage: an intro dialogue chain that keeps navigation and item boxes locked until it
 * ends, a three-block placement puzzle that opens a shelf box, and a dynamite sequence that clears
 * a rock and finishes the stage. Start wires every tap handler and resets state. StartFeadEnd and
 * TextUnDisp then chain text numbers into one another. BlockTap, the block pick-up taps and
 * BlockFlgCheck share three flag arrays and three placed-index strings. Closing text 204 saves the
 * lever flag and the five radio digits to PlayerPrefs before ClearFead runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GM_St16:GM_Base
{
	[SerializeField]
	private GameObject[]						DiaryObj;
	[SerializeField]
	private SpriteRenderer[]					Item;
	[SerializeField]
	private GameObject							SokoShelfBoxTenkeyObj;
	[SerializeField]
	private GameObject							SokoShelfBoxOpenObj;
	[SerializeField]
	private SpriteRenderer						TenkeyClearObj;
	[SerializeField]
	private GameObject[]						BlockbtnObj;
	[SerializeField]
	private GameObject[]						BlockObj;
	[SerializeField]
	private GameObject							MapBtn;
	[SerializeField]
	private GameObject[]						RockObj;
	[SerializeField]
	private GameObject							Dynamite;
	[SerializeField]
	private SpriteRenderer						Explosion;
	[SerializeField]
	private SpriteRenderer						Flash;
	[SerializeField]
	private GameObject							RadioObj;
	[SerializeField]
	private Animation							CameraMove;
	[SerializeField]
	private GameObject[]						LeverObj;
	[SerializeField]
	private GameObject[]						RadioDisplayObj;
	[SerializeField]
	private GameObject[]						RadioMicLamp;
	/// <summary>
	/// Indices 0–4 are the increment buttons and 5–9 the decrement buttons, matching the btnno that
	/// RagioTap computes.
	/// </summary>
	[SerializeField]
	private SpriteRenderer[]					RadioBtn;
	/// <summary>
	/// One digit sprite per radio dial; RagioTap sets each one to the sprite named after its digit,
	/// "0" through "9".
	/// </summary>
	[SerializeField]
	private tk2dSprite[]						RagioNumber;
	[SerializeField]
	private GameObject[]						SwicthLamp;
	/// <summary>
	/// Local positions of the first block, indexed by the tapped button 0–8. Entries repeat, so
	/// buttons 1 and 2 give the same spot, as do 3 and 6, and as do 4, 5, 7 and 8.
	/// </summary>
	private Vector3[] 							BlockVector3Rule0 = 
	{
		new Vector3(-0.48f, 0.51f, -0.3f),
		new Vector3( 0.48f, 0.51f, -0.3f),
		new Vector3( 0.48f, 0.51f, -0.3f),
		new Vector3(-0.48f,-0.51f, -0.3f),
		new Vector3( 0.48f,-0.51f, -0.3f),
		new Vector3( 0.48f,-0.51f, -0.3f),
		new Vector3(-0.48f,-0.51f, -0.3f),
		new Vector3( 0.48f,-0.51f, -0.3f),
		new Vector3( 0.48f,-0.51f, -0.3f),
	};
	/// <summary>
	/// The second block's position depends only on which group the button is in: y is 1 for buttons
	/// 0–2, 0 for 3–5 and -1 for 6–8, and x is always 0.
	/// </summary>
	private Vector3[] 							BlockVector3Rule1 = 
	{
		new Vector3( 0f, 1f, -0.3f),
		new Vector3( 0f, 1f, -0.3f),
		new Vector3( 0f, 1f, -0.3f),
		new Vector3( 0f, 0f, -0.3f),
		new Vector3( 0f, 0f, -0.3f),
		new Vector3( 0f, 0f, -0.3f),
		new Vector3( 0f,-1f, -0.3f),
		new Vector3( 0f,-1f, -0.3f),
		new Vector3( 0f,-1f, -0.3f)
	};
	/// <summary>
	/// The third block's x follows No % 3 (-1, 0, 1), while y is 0.5 for buttons 0–2 and -0.5 for
	/// 3–8. Entries 3–5 therefore equal entries 6–8.
	/// </summary>
	private Vector3[] 							BlockVector3Rule2 = 
	{
		new Vector3(-1f, 0.5f, -0.3f),
		new Vector3( 0f, 0.5f, -0.3f),
		new Vector3( 1f, 0.5f, -0.3f),
		new Vector3(-1f,-0.5f, -0.3f),
		new Vector3( 0f,-0.5f, -0.3f),
		new Vector3( 1f,-0.5f, -0.3f),
		new Vector3(-1f,-0.5f, -0.3f),
		new Vector3( 0f,-0.5f, -0.3f),
		new Vector3( 1f,-0.5f, -0.3f)
	};
	//青ブロック配置
	private int[][]								BlockBluetoGreen = 
    { 
	 	new int[]{0,1,2,3,4,5},
		new int[]{0,1,2,3,4,5},
		new int[]{0,1,2,3,4,5},
     	new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8}
    };
	//青ブロック配置
	private int[][]								BlockBluetoPink = 
    { 
	 	new int[]{0,1,3,4,6,7},
		new int[]{1,2,4,5,7,8},
		new int[]{1,2,4,5,7,8},
		new int[]{0,1,3,4,6,7},
		new int[]{1,2,4,5,7,8},
		new int[]{1,2,4,5,7,8},
		new int[]{0,1,3,4,6,7},
		new int[]{1,2,4,5,7,8},
		new int[]{1,2,4,5,7,8},
	};
	//緑ブロック配置
	private int[][]								BlockGreentoBlue = 
    { 
	 	new int[]{0,1,2},
		new int[]{0,1,2},
		new int[]{0,1,2},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8}
    };
	//緑ブロック配置
	private int[][]								BlockGreentoPink = 
    { 
	 	new int[]{0,1,2},
		new int[]{0,1,2},
		new int[]{0,1,2},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8}
    };	
	//ピンクブロック配置
	private int[][]								BlockPinktoBlue = 
    { 
	 	new int[]{0,3,6},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{1,2,4,5,7,8},
		new int[]{0,3,6},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{1,2,4,5,7,8},
		new int[]{0,3,6},
		new int[]{0,1,2,3,4,5,6,7,8},
		new int[]{1,2,4,5,7,8}
    };
	//ピンクブロック配置
	private int[][]								BlockPinktoGreen = 
    { 
	 	new int[]{0,1,2,3,4,5},
		new int[]{0,1,2,3,4,5},
		new int[]{0,1,2,3,4,5},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8},
		new int[]{3,4,5,6,7,8}
    };
	/// <summary>
	/// Per-button availability for the first, second and third block. Placing a block clears, in
	/// the other two arrays, the buttons that the two matching tables above list for its index.
	/// Example: the first block on button 0 clears 0–5 in BlockFlg1 and 0, 1, 3, 4, 6, 7 in
	/// BlockFlg2, which leaves the second block only 6–8 and the third block only 2, 5 and 8.
	/// </summary>
	private bool[]								BlockFlg0 = new bool[9];
	private bool[]								BlockFlg1 = new bool[9];
	private bool[]								BlockFlg2 = new bool[9];
	/// <summary>
	/// Button index of each placed block, kept as a string that is empty while the block is not
	/// placed. BlockFlgCheck parses it back with int.Parse.
	/// </summary>
	private string								BlockNo0 = string.Empty;
	private string								BlockNo1= string.Empty;
	private string								BlockNo2= string.Empty;
	/// <summary>
	/// Five radio digits, each kept in the range 0–9 by the wrap in RagioTap. They are saved as
	/// RadioSolveCnt_0 through RadioSolveCnt_4 when text 204 closes.
	/// </summary>
	private int[] 								RadioSolveCnt = new int[5];
	private bool 								leverflg = true;
	/// <summary>
	/// True during the 0.15 second cooldown after a radio press; RagioTap ignores any press that
	/// arrives in that time.
	/// </summary>
	private bool 								radiobtnpush;
	public override void Awake ()
	{
		base.Awake ();
	}
	// Use this for initialization
	public override void Start ()
	{
		// Shows the second board variants and hides the first, gives the diary, and sets the stage
		// state and starting view before the handlers are attached.
		base.Start ();
		SwichBoardObj[0].SetActive(false);
		BoardUpObj[0].SetActive(false);
		SwichBoardObj[1].SetActive(true);
		BoardUpObj[1].SetActive(true);
		toolT.DiaryGet("item_diary_s",false);
		toolB.StageState = 7;
		toolB.StageMove(0);

		gimmic_item_group.GetGimmicEvent("Diary0").DownEvent = delegate(){DiaryChange();};
		gimmic_item_group.GetGimmicEvent("Diary1").DownEvent = delegate(){Diary1Read();};
		gimmic_group.GetGimmicEvent("SokoShelfBox").DownEvent = delegate(){SokoShelfBoxUp();};
		gimmic_group.GetGimmicEvent("SokoShelfBoxTenkey").DownEvent = delegate(){SokoShelfBoxTenkeyUp();};

		gimmic_group.GetGimmicEvent("Block0").DownEvent = delegate(){this.BlockObjTap0();};
		gimmic_group.GetGimmicEvent("Block1").DownEvent = delegate(){this.BlockObjTap1();};
		gimmic_group.GetGimmicEvent("Block2").DownEvent = delegate(){this.BlockObjTap2();};
		gimmic_group.GetGimmicEvent("Blockbtn0").DownEvent = delegate(){this.BlockTap0();};
		gimmic_group.GetGimmicEvent("Blockbtn1").DownEvent = delegate(){this.BlockTap1();};
		gimmic_group.GetGimmicEvent("Blockbtn2").DownEvent = delegate(){this.BlockTap2();};
		gimmic_group.GetGimmicEvent("Blockbtn3").DownEvent = delegate(){this.BlockTap3();};
		gimmic_group.GetGimmicEvent("Blockbtn4").DownEvent = delegate(){this.BlockTap4();};
		gimmic_group.GetGimmicEvent("Blockbtn5").DownEvent = delegate(){this.BlockTap5();};
		gimmic_group.GetGimmicEvent("Blockbtn6").DownEvent = delegate(){this.BlockTap6();};
		gimmic_group.GetGimmicEvent("Blockbtn7").DownEvent = delegate(){this.BlockTap7();};
		gimmic_group.GetGimmicEvent("Blockbtn8").DownEvent = delegate(){this.BlockTap8();};

		stage_group.GetGimmicEvent("Rock").DownEvent = delegate(){this.RockTap();};
		stage_group.GetGimmicEvent("Item0").DownEvent = delegate(){ItemGet0();};
		gimmic_group.GetGimmicEvent("Item1").DownEvent = delegate(){ItemGet1();};
		gimmic_group.GetGimmicEvent("Item2").DownEvent = delegate(){ItemGet2();};
		gimmic_group.GetGimmicEvent("Item3").DownEvent = delegate(){ItemGet3();};


		for(int i = 0;i < BlockFlg0.Length;i++)
		{
			BlockFlg0[i] = true;

			BlockFlg1[i] = true;

			BlockFlg2[i] = true;
		}
		//用医薬品BOXをある状態に
		MedicineBoxUpObj[0].SetActive(true);
		// The item boxes stay unclickable until text 199 closes in TextUnDisp.
		for(int i = 0;i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = false;
		}

		gimmic_group.GetGimmicEvent("Lever0").DownEvent = delegate(){this.LeverTap0();};
		gimmic_group.GetGimmicEvent("Lever1").DownEvent = delegate(){this.LeverTap1();};

		gimmic_group.GetGimmicEvent("RagioBtn0").DownEvent = delegate(){this.RagioTap0();};
		gimmic_group.GetGimmicEvent("RagioBtn1").DownEvent = delegate(){this.RagioTap1();};
		gimmic_group.GetGimmicEvent("RagioBtn2").DownEvent = delegate(){this.RagioTap2();};
		gimmic_group.GetGimmicEvent("RagioBtn3").DownEvent = delegate(){this.RagioTap3();};
		gimmic_group.GetGimmicEvent("RagioBtn4").DownEvent = delegate(){this.RagioTap4();};
		gimmic_group.GetGimmicEvent("RagioBtn5").DownEvent = delegate(){this.RagioTap5();};
		gimmic_group.GetGimmicEvent("RagioBtn6").DownEvent = delegate(){this.RagioTap6();};
		gimmic_group.GetGimmicEvent("RagioBtn7").DownEvent = delegate(){this.RagioTap7();};
		gimmic_group.GetGimmicEvent("RagioBtn8").DownEvent = delegate(){this.RagioTap8();};
		gimmic_group.GetGimmicEvent("RagioBtn9").DownEvent = delegate(){this.RagioTap9();};

		StartCoroutine(_Start());

	}
	/// <summary>
	/// The one-frame wait shows the radio only after Start has finished; the radio is hidden again
	/// when text 195 closes.
	/// </summary>
	private IEnumerator _Start()
	{
		yield return null;

		RadioObj.SetActive(true);

	}
	public override void StartFeadEnd()
	{
		NGUIManager.Instance.TextDisp(195);
	}
	/// <summary>
	/// Called as each text closes, and the step is chosen by the text number. Texts 195–198 each
	/// open the next one. Text 199 unlocks navigation and the item boxes. Text 201 leads to 202,
	/// whose close unlocks the map and item boxes again after the dynamite pick-up. Text 204 saves
	/// the puzzle state and ends the stage.
	/// </summary>
	public override void TextUnDisp(int TextNo)
	{
		if(TextNo == 195)
		{
			RadioObj.SetActive(false);
			NGUIManager.Instance.TextDisp(196);
		}
		if(TextNo == 196)
		{
			NGUIManager.Instance.TextDisp(197);
		}
		if(TextNo == 197)
		{
			NGUIManager.Instance.TextDisp(198);
		}
		if(TextNo == 198)
		{
			NGUIManager.Instance.TextDisp(199);
		}
		if(TextNo == 199)
		{
			for(int i = 0;i < toolT.UseItemBox.Length;i++)
			{
				toolT.UseItemBox[i].collider2D.enabled = true;
			}
			// The left and right arrows get both their collider and their sprite back, and the map
			// button becomes usable, only at this point.
			toolB.RightBtn.collider2D.enabled = true;
            toolB.RightBtn.GetComponent<UISprite>().enabled = true;
            toolB.LeftBtn.collider2D.enabled = true;
            toolB.LeftBtn.GetComponent<UISprite>().enabled = true;

            MapBtn.collider2D.enabled = true;

		}

		if(TextNo == 201)
		{
			NGUIManager.Instance.TextDisp(202);
		}
		if(TextNo == 202)
		{
			MapBtn.collider2D.enabled = true;
			for(int i = 0;i < toolT.UseItemBox.Length;i++)
			{
				toolT.UseItemBox[i].collider2D.enabled = true;
			}

		}

		if(TextNo == 204)
		{
			// PlayerPrefs has no bool setter, so the flag is stored as the string "true" or
			// "false" under the key leverflg.
			string NowLeverFlg = leverflg ? "true": "false";
			PlayerPrefs.SetString("leverflg", NowLeverFlg);
			for(int i = 0;i < RadioSolveCnt.Length;i++)
			{
				PlayerPrefs.SetInt("RadioSolveCnt_" + i.ToString(),RadioSolveCnt[i]);
			}
			StartCoroutine(ClearFead());
		}

	}
	/// <summary>
	/// Runs after the block puzzle is solved. The close button and item boxes are locked for about
	/// one second while the gimmick view closes. Then the tenkey box is swapped for the open box
	/// and input is given back.
	/// </summary>
	private IEnumerator SokoShelfBoxTenkeyClear()
	{
		toolB.UpCloseBtn.SetActive(false);

		for(int i = 0;i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		yield return new WaitForSeconds(0.5f);
		NGUIManager.Instance.GimmicUnDisp();

		toolB.UpCloseBtn.SetActive(false);
		
		yield return new WaitForSeconds(0.5f);	
		AudioController.Play("正解");

		SokoShelfBoxTenkeyObj.SetActive(false);
		SokoShelfBoxOpenObj.SetActive(true);

		toolB.UpCloseBtn.SetActive(true);
		for(int i = 0;i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = true;
		}
	}
	/// <summary>
	/// Places the selected block on button No. Every slot is scanned for a pushed block item, so if
	/// several qualify the last one wins; with none selected nothing happens. A refused placement
	/// returns after the sound has played and also skips the completion check, since nothing moved.
	/// An accepted placement moves the block, clears the conflicting buttons and removes the item
	/// from the inventory.
	/// </summary>
	private void BlockTap(int No)
	{
		bool UseItemFlg = false;
		string UseItemName = string.Empty;
		for(int i = 0;i < toolT.ItemBox.Length;i++)
		{
			if(toolT.ItemPushFlg[i])
			{
				if(toolT.SpriteName[i] == "item_block_01_s" ||
				   toolT.SpriteName[i] == "item_block_02_s" ||
				   toolT.SpriteName[i] == "item_block_03_s")
				{
					UseItemFlg = true;
					UseItemName = toolT.SpriteName[i];
				}
			}
		}
		if(UseItemFlg)
		{
			AudioController.Play("オブジェ");
			if(UseItemName == "item_block_01_s")
			{
				if(!BlockFlg0[No])
				{
					return;
				}
				BlockNo0 = No.ToString();
				for(int j = 0;j < BlockBluetoGreen[No].Length;j++)
				{
					BlockFlg1[BlockBluetoGreen[No][j]] = false;
				}
				for(int j = 0;j < BlockBluetoPink[No].Length;j++)
				{
					BlockFlg2[BlockBluetoPink[No][j]] = false;
				}
				BlockObj[0].transform.localPosition = BlockVector3Rule0[No];
				BlockObj[0].SetActive(true);
				NGUIManager.Instance.ItemDelete("item_block_01_s");
			}
			if(UseItemName == "item_block_02_s")
			{
				if(!BlockFlg1[No])
				{
					return;
				}
				BlockNo1 = No.ToString();
				for(int j = 0;j < BlockGreentoBlue[No].Length;j++)
				{
					BlockFlg0[BlockGreentoBlue[No][j]] = false;
				}
				for(int j = 0;j < BlockGreentoPink[No].Length;j++)
				{
					BlockFlg2[BlockGreentoPink[No][j]] = false;
				}
				BlockObj[1].transform.localPosition = BlockVector3Rule1[No];
				BlockObj[1].SetActive(true);
				NGUIManager.Instance.ItemDelete("item_block_02_s");
			}
			if(UseItemName == "item_block_03_s")
			{
				if(!BlockFlg2[No])
				{
					return;
				}
				BlockNo2 = No.ToString();
				for(int j = 0;j < BlockPinktoBlue[No].Length;j++)
				{
					BlockFlg0[BlockPinktoBlue[No][j]] = false;
				}
				for(int j = 0;j < BlockPinktoGreen[No].Length;j++)
				{
					BlockFlg1[BlockPinktoGreen[No][j]] = false;
				}
				BlockObj[2].transform.localPosition = BlockVector3Rule2[No];
				BlockObj[2].SetActive(true);
				NGUIManager.Instance.ItemDelete("item_block_03_s");
			}
			// The puzzle is solved when all three blocks are placed and the third block's position
			// equals entry 8. Because the position is copied straight from the table, a third
			// block on button 5 also passes, since entry 5 holds the same vector.
			if(BlockObj[0].activeSelf &&
			   BlockObj[1].activeSelf &&
			   BlockObj[2].activeSelf &&
			   BlockVector3Rule2[8] == BlockObj[2].transform.localPosition)
			{
				// The blocks and buttons stop taking taps so that the solved layout cannot be
				// changed.
				for(int i = 0;i < BlockObj.Length;i++)
				{
					BlockObj[i].collider2D.enabled = false;
				}
				for(int i = 0;i < BlockbtnObj.Length;i++)
				{
					BlockbtnObj[i].collider2D.enabled = false;
				}

				TenkeyClearObj.enabled = true;
				SokoShelfBoxTenkeyObj.collider2D.enabled = false;

				AudioController.Play("正解");

				StartCoroutine(SokoShelfBoxTenkeyClear());
			} 
		}
	}
	//ここからブロックの関数
	private void BlockTap0()
	{
		BlockTap(0);
	}
	private void BlockTap1()
	{
		BlockTap(1);
	}
	private void BlockTap2()
	{
		BlockTap(2);
	}
	private void BlockTap3()
	{
		BlockTap(3);
	}
	private void BlockTap4()
	{
		BlockTap(4);
	}
	private void BlockTap5()
	{
		BlockTap(5);
	}
	private void BlockTap6()
	{
		BlockTap(6);
	}
	private void BlockTap7()
	{
		BlockTap(7);
	}
	private void BlockTap8()
	{
		BlockTap(8);
	}
	/// <summary>
	/// Clearing a flag cannot be undone for one block alone, so after any pick-up every flag is
	/// rebuilt. All buttons are reopened, and each block still placed then applies the same
	/// exclusions that BlockTap applied. This also closes the gimmick item view.
	/// </summary>
	private void BlockFlgCheck()
	{
		NGUIManager.Instance.GimmicItemUnDisp();
		for(int i = 0;i < BlockFlg0.Length;i++)
		{
			BlockFlg0[i] = true;
			
			BlockFlg1[i] = true;
			
			BlockFlg2[i] = true;
		}
		//先に一つ目の処理
		if(BlockNo0 != string.Empty)
		{
			int Cnt = int.Parse(BlockNo0);
			for(int j = 0;j < BlockBluetoGreen[Cnt].Length;j++)
			{
				BlockFlg1[BlockBluetoGreen[Cnt][j]] = false;
			}
			for(int j = 0;j < BlockBluetoPink[Cnt].Length;j++)
			{
				BlockFlg2[BlockBluetoPink[Cnt][j]] = false;
			}
		}
		//二つ目処理
		if(BlockNo1 != string.Empty)
		{
			int Cnt = int.Parse(BlockNo1);
			for(int j = 0;j < BlockGreentoBlue[Cnt].Length;j++)
			{
				BlockFlg0[BlockGreentoBlue[Cnt][j]] = false;
			}
			for(int j = 0;j < BlockGreentoPink[Cnt].Length;j++)
			{
				BlockFlg2[BlockGreentoPink[Cnt][j]] = false;
			}
		}
		//三つ目処理
		if(BlockNo2 != string.Empty)
		{
			// Example: the third block on button 8 clears 1, 2, 4, 5, 7 and 8 for the first block
			// and 3–8 for the second. The first block can then still go on 0, 3 or 6, and the
			// second on 0–2.
			int Cnt = int.Parse(BlockNo2);
			for(int j = 0;j < BlockPinktoBlue[Cnt].Length;j++)
			{
				BlockFlg0[BlockPinktoBlue[Cnt][j]] = false;
			}
			for(int j = 0;j < BlockPinktoGreen[Cnt].Length;j++)
			{
				BlockFlg1[BlockPinktoGreen[Cnt][j]] = false;
			}
		}
	}
	/// <summary>
	/// Grows the explosion sprite from scale 0 to 3 over 0.5 seconds, then starts the camera
	/// animation, which RockDelete later stops.
	/// </summary>
	private IEnumerator ExplosionAnim()
	{
		float start_time;
		start_time = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - start_time;
		float interval = 0.5f;

		// On the last frame diff can pass the interval, but Mathf.Lerp clamps t to the range 0–1,
		// so the loop ends at exactly scale 3.
		while(diff <= interval)
		{
			diff = Time.timeSinceLevelLoad - start_time;
			float scale = Mathf.Lerp(0,3,diff / interval);
			Explosion.transform.localScale = new Vector3(scale,scale,1);
			yield return null;
		}
		CameraMove.Play();
	} 
	/// <summary>
	/// Plays the rock blast. It locks the map and item boxes and shows text 203 without its close
	/// button. It shows the dynamite for 2 seconds, flashes, runs the explosion and swaps the rock
	/// for its second object. It then fades both overlays out and resets the camera before text 204
	/// hands control back to TextUnDisp.
	/// </summary>
	private IEnumerator RockDelete()
	{
		MapBtn.collider2D.enabled = false;
		for(int i = 0;i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
		NGUIManager.Instance.TextDisp(203);
		//ここから岩を壊す動作を開始させる
		toolB.TextCloseBtn.SetActive(false);
		// StartCoroutine runs this method up to its first wait at once, so the rock ignores
		// further taps before RockTap returns.
		RockObj[0].collider2D.enabled = false;
		Dynamite.SetActive(true);
		yield return new WaitForSeconds(2.0f);
		AudioController.Play("爆発");
		float start_time;
		start_time = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - start_time;
		float interval = 0.01f;
		Vector3 targetpos = Vector3.zero;
		TextForcingClose();
		toolB.UpCloseBtn.SetActive(false);
		while(diff <= interval)
		{

			diff = Time.timeSinceLevelLoad - start_time;
			float alpha = Mathf.Lerp(0,1,diff / interval);
			Flash.SetColor(alpha);
			yield return null;
		}

		// ExplosionAnim runs alongside this method. Counting from here, the camera animation
		// starts near 0.5 seconds and is stopped near 1.25 seconds (0.2 fade + 0.2 wait + 0.6 fade
		// + 0.25 wait), so it plays for about 0.75 seconds.
		StartCoroutine(ExplosionAnim());
		start_time = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - start_time;
		interval = 0.2f;
		while(diff <= interval)
		{
			
			diff = Time.timeSinceLevelLoad - start_time;
			float alpha = Mathf.Lerp(0,1,diff / interval);
			Explosion.SetColor(alpha);
			yield return null;
		}
		yield return new WaitForSeconds(0.2f);
		Dynamite.SetActive(false);
		RockObj[0].SetActive(false);
		RockObj[1].SetActive(true);

		start_time = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - start_time;
		interval = 0.6f;
		while(diff <= interval)
		{
			
			diff = Time.timeSinceLevelLoad - start_time;
			float alpha = Mathf.Lerp(1,0,diff / interval);
			Explosion.SetColor(alpha);
			Flash.SetColor(alpha);
			yield return null;
		}
		yield return new WaitForSeconds(0.25f);
		CameraMove.Stop();
		// Stopping an Animation does not rewind it, so the camera's local position is set back to
		// (0, 0, -10).
		CameraMove.gameObject.transform.localPosition = new Vector3(0,0,-10);
		yield return new WaitForSeconds(0.75f);		NGUIManager.Instance.TextDisp(204);
	}
	/// <summary>
	/// Uses the dynamite only when it is the selected item and removes it before the blast starts;
	/// without it, a hint text is shown.
	/// </summary>
	private void RockTap()
	{
		bool UseItemFlg = false;
		for(int i = 0;i < toolT.ItemBox.Length;i++)
		{
			if(toolT.ItemPushFlg[i])
			{
				if(toolT.SpriteName[i] == "item_dynamite_s")	
				{
					UseItemFlg = true;
				}
				
			}
		}
		if(UseItemFlg)
		{
			NGUIManager.Instance.ItemDelete("item_dynamite_s");
			StartCoroutine(RockDelete());
		}
		else
		{
			NGUIManager.Instance.TextDisp((int)CSVData3.Conversation.Pise0044);
		}
	}
	//ここからブロックの移動処理 最後の処理
	private void BlockObjTap0()
	{
		// Tapping a placed block returns it to the inventory, clears its index and lets
		// BlockFlgCheck recompute the exclusions.
		BlockObj[0].SetActive(false);
		NGUIManager.Instance.ItemGet("item_block_01_s");
		BlockNo0 = string.Empty;
		BlockFlgCheck();
	}
	private void BlockObjTap1()
	{
		BlockObj[1].SetActive(false);
		NGUIManager.Instance.ItemGet("item_block_02_s");
		BlockNo1 = string.Empty;
		BlockFlgCheck();
	}
	private void BlockObjTap2()
	{
		BlockObj[2].SetActive(false);
		NGUIManager.Instance.ItemGet("item_block_03_s");
		BlockNo2 = string.Empty;
		BlockFlgCheck();
	}
	private void SokoShelfBoxTenkeyUp()
	{

	}
	private void SokoShelfBoxUp()
	{

	}
	/// <summary>
	/// Steps one radio digit: "T" adds one and "B" subtracts one, with wrap-around. Example: 9 with
	/// "T" becomes 10 and then 0, while 0 with "B" becomes -1 and then 9. During the 0.15 second
	/// wait, every button except the pressed one has its collider disabled, and all of them are
	/// enabled again afterwards.
	/// </summary>
	private IEnumerator RagioTap(int No,string Place)
	{
		if(radiobtnpush)
		{
			yield break;
		}
		radiobtnpush = true;
		AudioController.Play("テンキー");
		int btnno = No;
		if(Place == "B")
			btnno = No + 5;
		for(int i  = 0; i < RadioBtn.Length;i++)
		{
			if(i != btnno)
				RadioBtn[i].collider2D.enabled = false;
		}
		TextForcingClose();
		if(Place == "T")
		{
			RadioSolveCnt[No] ++;
			
		}
		if(Place == "B")
		{
			RadioSolveCnt[No] --;
		}
		if(RadioSolveCnt[No] == 10)
		{
			RadioSolveCnt[No] = 0;
		}
		if(RadioSolveCnt[No] == -1)
		{
			RadioSolveCnt[No] = 9;
		}
		RagioNumber[No].SetSprite(RadioSolveCnt[No].ToString());
		yield return new WaitForSeconds(0.15f);
		radiobtnpush = false;
		for(int i  = 0; i < RadioBtn.Length;i++)
		{
			RadioBtn[i].collider2D.enabled = true;
		}
	}
	/// <summary>
	/// Buttons 0–4 raise digits 0–4, and buttons 5–9 (RagioTap5 to RagioTap9) lower the same five
	/// digits.
	/// </summary>
	private void RagioTap0()
	{
		StartCoroutine(RagioTap(0,"T"));
	}
	private void RagioTap1()
	{
		StartCoroutine(RagioTap(1,"T"));
	}
	private void RagioTap2()
	{
		StartCoroutine(RagioTap(2,"T"));
	}
	private void RagioTap3()
	{
		StartCoroutine(RagioTap(3,"T"));
	}
	private void RagioTap4()
	{
		StartCoroutine(RagioTap(4,"T"));
	}
	private void RagioTap5()
	{
		StartCoroutine(RagioTap(0,"B"));
	}
	private void RagioTap6()
	{
		StartCoroutine(RagioTap(1,"B"));
	}
	private void RagioTap7()
	{
		StartCoroutine(RagioTap(2,"B"));
	}
	private void RagioTap8()
	{
		StartCoroutine(RagioTap(3,"B"));
	}
	private void RagioTap9()
	{
		StartCoroutine(RagioTap(4,"B"));
	}
	/// <summary>
	/// LeverTap0 and LeverTap1 are mirror images. Each swaps the lever, lamp and display objects,
	/// switches the mic lamp, and shows its own text. Only the most recent choice survives in
	/// leverflg.
	/// </summary>
	private void LeverTap0()
	{
		AudioController.Play("正解");
		leverflg = true;
		LeverObj[0].SetActive(false);
		LeverObj[1].SetActive(true);

		SwicthLamp[0].SetActive(false);
		SwicthLamp[1].SetActive(true);

		RadioDisplayObj[0].SetActive(true);
		RadioDisplayObj[1].SetActive(false);

		RadioMicLamp[0].SetActive(true);

		NGUIManager.Instance.TextDisp(194);
	}
	private void LeverTap1()
	{
		AudioController.Play("正解");
		leverflg = false;
		LeverObj[0].SetActive(true);
		LeverObj[1].SetActive(false);
		
		SwicthLamp[0].SetActive(true);
		SwicthLamp[1].SetActive(false);
		
		RadioDisplayObj[0].SetActive(false);
		RadioDisplayObj[1].SetActive(true);
		
		RadioMicLamp[0].SetActive(false);
		
		NGUIManager.Instance.TextDisp(234);
	}
	public override void BoatTap()
	{
		NGUIManager.Instance.TextDisp(265);
	}
	/// <summary>
	/// Flips the diary to its second page object; GimmicItemUnDisp flips it back when the diary
	/// view closes.
	/// </summary>
	private void DiaryChange()
	{
		AudioController.Play("ページめくり");
		DiaryObj[0].SetActive(false);
		DiaryObj[1].SetActive(true);
	}
	private void Diary1Read()
	{
		AudioController.Play("ページめくり");
		NGUIManager.Instance.DiaryPageDisp();
	}
	public override void GimmicItemUnDisp(string Name)
	{
		if(Name == "item_diary_s")
		{
			DiaryObj[0].SetActive(true);
			DiaryObj[1].SetActive(false);
		}
	}
	/// <summary>
	/// Items 0–2 each give one block item, in reverse order of their index (item 0 gives block 03,
	/// item 2 gives block 01), and all three show text 200.
	/// </summary>
	private void ItemGet0()
	{
		Item[0].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_block_03_s");
		NGUIManager.Instance.TextDisp(200);
	}
	private void ItemGet1()
	{
		Item[1].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_block_02_s");
		NGUIManager.Instance.TextDisp(200);
	}
	private void ItemGet2()
	{
		Item[2].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_block_01_s");
		NGUIManager.Instance.TextDisp(200);
	}
	/// <summary>
	/// Picking up the dynamite locks the map and item boxes while texts 201 and 202 play, and the
	/// close of text 202 in TextUnDisp unlocks them.
	/// </summary>
	private void ItemGet3()
	{
		Item[3].gameObject.SetActive(false);
		NGUIManager.Instance.ItemGet("item_dynamite_s");
		NGUIManager.Instance.TextDisp(201);
		MapBtn.collider2D.enabled = false;
		for(int i = 0;i < toolT.UseItemBox.Length;i++)
		{
			toolT.UseItemBox[i].collider2D.enabled = false;
		}
	}

}

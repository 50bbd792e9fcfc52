/*
 * Drives a room of toggleable props. Start binds tap handlers on the stage and gimmick groups,
 * hides the alternate states, and stores the rest positions of the tank cover and the pillow. Each
 * handler either swaps a pair of objects or moves an object between its stored spot and a fixed
 * offset. The sink tap and cap share waterEarn, and each change re-runs WaterEarnCheck, which
 * fades sink_cap_sprite in while both flags are set and out once the cap is removed. Tapping the
 * toilet code runs a short pulse and a water fade sequence in parallel.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour 
{
    [SerializeField]
    private GimmicGroup gimmic_group;
    [SerializeField]
    private StageGroup stage_group;

    [SerializeField]
    private GameObject sink_tap;
    [SerializeField]
    private GameObject[] sink_cap;
    [SerializeField]
    private GameObject sink_water;
    [SerializeField]
    private SpriteRenderer sink_cap_sprite;

    [SerializeField]
    private GameObject toilet_code;
    [SerializeField]
    private GameObject[] toilet_cover;
    [SerializeField]
    private SpriteRenderer[] toilet_water;

    [SerializeField]
    private GameObject tank_cover;
    /// <summary>
    /// Rest position captured in Start; TankCoverAction treats equality with it as closed.
    /// </summary>
    private Vector3 tank_coverpos;

    [SerializeField]
    private SpriteRenderer[] bed_sheets;
    [SerializeField]
    private GameObject bed_pillow;
    private Vector3 bed_pillowpos;
    
    [SerializeField]
    private GameObject hole;
    [SerializeField]
    private GameObject hole_cover;

    /// <summary>
    /// Index 0 records whether the tap water is on and index 1 whether the cap is in;
    /// WaterEarnCheck reads both.
    /// </summary>
    private bool[] waterEarn = new bool[2];

    void Start()
    {
        stage_group.GetGimmicEvent("Chair").DownEvent = ChairUp;
        stage_group.GetGimmicEvent("Table").DownEvent = TableUp;
        stage_group.GetGimmicEvent("Trush").DownEvent = TrushUp;
        stage_group.GetGimmicEvent("Sink").DownEvent = SinkUp;
        stage_group.GetGimmicEvent("Toilet").DownEvent = ToiletUp;
        stage_group.GetGimmicEvent("Tank").DownEvent = TankUp;
        stage_group.GetGimmicEvent("Pipe").DownEvent = PipeUp;
        stage_group.GetGimmicEvent("Window").DownEvent = WindowUp;
        stage_group.GetGimmicEvent("Bed_B").DownEvent = Bed_B_Up;
        stage_group.GetGimmicEvent("Bed_T").DownEvent = Bed_T_Up;
        stage_group.GetGimmicEvent("Pillow").DownEvent = PillowAction;
        stage_group.GetGimmicEvent("Hole").DownEvent = HoleUp;
        stage_group.GetGimmicEvent("Poster").DownEvent = PosterUp;

        gimmic_group.GetGimmicEvent("Chair2").DownEvent = Chair2Up;
        gimmic_group.GetGimmicEvent("TableCenter").DownEvent = TableCenterUp;
        gimmic_group.GetGimmicEvent("TableLeft").DownEvent = TableLeftUp;
        gimmic_group.GetGimmicEvent("TableRight").DownEvent = TableRightUp;
        gimmic_group.GetGimmicEvent("TableTop").DownEvent = TableTopUp;
        gimmic_group.GetGimmicEvent("Tap").DownEvent = TapAction;
        gimmic_group.GetGimmicEvent("Cap0").DownEvent = ShinkCapOff;
        gimmic_group.GetGimmicEvent("Cap1").DownEvent = ShinkCapOn;
        gimmic_group.GetGimmicEvent("Code").DownEvent = CodeAction;
        gimmic_group.GetGimmicEvent("Cover0").DownEvent = CoverOff;
        gimmic_group.GetGimmicEvent("Cover1").DownEvent = CoverOn;
        gimmic_group.GetGimmicEvent("TankCover").DownEvent = TankCoverAction;
        gimmic_group.GetGimmicEvent("Sheet0").DownEvent = BedSheetsOn;
        gimmic_group.GetGimmicEvent("Sheet1").DownEvent = BedSheetsOff;
        gimmic_group.GetGimmicEvent("HoleCover").DownEvent = HoleCoverTap;

        sink_cap[0].SetActive(false);
        sink_water.SetActive(false);
        toilet_cover[0].SetActive(false);
        tank_coverpos = tank_cover.transform.localPosition;

        bed_sheets[1].SetActive(false);
        bed_pillowpos = bed_pillow.transform.localPosition;

        hole.SetActive(false);
    }

    private void HoleCoverTap()
    {
        hole_cover.SetActive(false);
        hole.SetActive(true);
    }

    private void PillowAction()
    {
        // Unity compares Vector3 values approximately, so the pillow counts as resting at its
        // start spot; the first tap lifts it to y 3.7 and the next tap puts it back.
        if (bed_pillowpos == bed_pillow.transform.localPosition)
        {
            Vector3 pos = bed_pillow.transform.localPosition;
            pos.y = 3.7f;
            bed_pillow.transform.localPosition = pos;
        }
        else
        {
            bed_pillow.transform.localPosition = bed_pillowpos;
        }
    }

    private void BedSheetsOn()
    {
        bed_sheets[0].SetActive(false);
        bed_sheets[1].SetActive(true);
    }

    private void BedSheetsOff()
    {
        bed_sheets[0].SetActive(true);
        bed_sheets[1].SetActive(false);
    }

    private void TankCoverAction()
    {
        // From rest, the cover lifts to y 1.58 and tilts to 355 degrees; otherwise both position
        // and rotation are restored.
        if (tank_coverpos == tank_cover.transform.localPosition)
        {
            Vector3 pos = tank_cover.transform.localPosition;
            pos.y = 1.58f;
            tank_cover.transform.localPosition = pos;
            tank_cover.transform.localRotation = Quaternion.Euler(0, 0, 355);
        }
        else
        {
            tank_cover.transform.localPosition = tank_coverpos;
            tank_cover.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    void TapAction() 
    {
        // Toggles the water, records the new state, then re-checks the cap fade.
        if (sink_water.activeSelf)
        {
            sink_water.SetActive(false);
            waterEarn[0] = false;
            StartCoroutine(WaterEarnCheck());
        }
        else
        {
            sink_water.SetActive(true);
            waterEarn[0] = true;
            StartCoroutine(WaterEarnCheck());
        }
    }

    private void ShinkCapOn() 
    {
        sink_cap[0].SetActive(true);
        sink_cap[1].SetActive(false);
        waterEarn[1] = true;
        StartCoroutine(WaterEarnCheck());
    }

    private void ShinkCapOff() 
    {
        sink_cap[0].SetActive(false);
        sink_cap[1].SetActive(true);
        waterEarn[1] = false;
        StartCoroutine(WaterEarnCheck());
    }

    IEnumerator WaterEarnCheck()
    {
        // Water on with cap in fades the sprite in, and cap out fades it out; water off with cap
        // in changes nothing. Each alpha test skips a fade that is already complete, and Lerp
        // clamping makes the final pass land exactly on 0 or 1, so those tests match later.
        if (waterEarn[0] == true && waterEarn[1] == true) 
        {
            if (sink_cap_sprite.color.a == 0) 
            {
                // Tap and cap colliders are off during the one-second fade, so no further toggle
                // can start a competing fade.
                sink_tap.collider2D.enabled = false;
                sink_cap[0].collider2D.enabled = false;
                sink_cap[1].collider2D.enabled = false;
                float starttime = Time.timeSinceLevelLoad;
                float diff = Time.timeSinceLevelLoad - starttime;

                float interval = 1.0f;
                while (diff <= interval)
                {
                    diff = Time.timeSinceLevelLoad - starttime;
                    float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);

                    sink_cap_sprite.color = new Color(1, 1, 1, alpha);

                    yield return null;
                }
                sink_tap.collider2D.enabled = true;
                sink_cap[0].collider2D.enabled = true;
                sink_cap[1].collider2D.enabled = true;
            }
        }
        else if (waterEarn[1] == false)
        {
            if (sink_cap_sprite.color.a == 1) 
            {
                sink_tap.collider2D.enabled = false;
                sink_cap[0].collider2D.enabled = false;
                sink_cap[1].collider2D.enabled = false;
                float starttime = Time.timeSinceLevelLoad;
                float diff = Time.timeSinceLevelLoad - starttime;

                float interval = 1.0f;
                while (diff <= interval)
                {
                    diff = Time.timeSinceLevelLoad - starttime;
                    float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);

                    sink_cap_sprite.color = new Color(1, 1, 1, alpha);

                    yield return null;
                }

                sink_tap.collider2D.enabled = true;
                sink_cap[0].collider2D.enabled = true;
                sink_cap[1].collider2D.enabled = true;
            }
        }
    }

    void CodeAction()
    {
       // Both coroutines start together; only the water one disables the code's collider.
       StartCoroutine(ToiletCodeScale());
       StartCoroutine(ToiletWaterAnime());
    }

    IEnumerator ToiletCodeScale()
    {
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;
        // Grows to 1.02 over 0.05 seconds, then shrinks back to 1 over the same time.
        float interval = 0.05f;

        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float scale = Mathf.Lerp(1.0f, 1.02f, diff / interval);

            toilet_code.transform.localScale = new Vector3(scale, scale, 1.0f);

            yield return null;
        }

        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;

        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float scale = Mathf.Lerp(1.02f, 1.0f, diff / interval);

            toilet_code.transform.localScale = new Vector3(scale, scale, 1.0f);

            yield return null;
        }
    }

    IEnumerator ToiletWaterAnime() 
    {
        // The code cannot be tapped again until the whole sequence ends: fade layer 1 in over 0.5
        // s, wait 0.5 s, fade both layers out over 1.5 s, wait 0.5 s, then fade layer 0 back in
        // over 1 s, about four seconds in all.
        toilet_code.collider2D.enabled = false;
        float starttime = Time.timeSinceLevelLoad;
        float diff = Time.timeSinceLevelLoad - starttime;

        float interval = 0.5f;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);

            toilet_water[1].color = new Color(1, 1, 1, alpha);

            yield return null;
        }

        yield return new WaitForSeconds(interval);

        interval = 1.5f;
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;
        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(1.0f, 0.0f, diff / interval);

            toilet_water[0].color = new Color(1, 1, 1, alpha);
            toilet_water[1].color = new Color(1, 1, 1, alpha);

            yield return null;
        }

        yield return new WaitForSeconds(0.5f);

        interval = 1.0f;
        starttime = Time.timeSinceLevelLoad;
        diff = Time.timeSinceLevelLoad - starttime;

        while (diff <= interval)
        {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(0.0f, 1.0f, diff / interval);

            toilet_water[0].color = new Color(1, 1, 1, alpha);

            yield return null;
        }

        yield return null;

        toilet_code.collider2D.enabled = true;
    }

    private void CoverOn() 
    {
        toilet_cover[0].SetActive(true);
        toilet_cover[1].SetActive(false);
    }

    private void CoverOff() 
    {
        toilet_cover[0].SetActive(false);
        toilet_cover[1].SetActive(true);
    }

    public void ItemGet(GameObject obj)
    {
        Debug.Log("ItemGet");
    }

    private void ChairUp() 
    {

    }

    private void Chair2Up() 
    {

    }

    private void TableUp() 
    {
       
    }

    private void TableCenterUp() 
    {
      
    }

    private void TableLeftUp() 
    {
       
    }

    private void TableRightUp() 
    {

    }

    private void TableTopUp() 
    {

    }

    private void  TrushUp(){
	}

	private void SinkUp(){
	}

	private void ToiletUp(){
	}

	private void TankUp(){
	}

	private void PipeUp(){
	}

	private void WindowUp(){
	}

	private void Bed_B_Up(){
	}

	private void Bed_T_Up(){
	}

	private void HoleUp(){
	}

	private void PosterUp(){
	}
}

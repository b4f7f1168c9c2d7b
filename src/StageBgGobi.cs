/*
 * Animates a background in stages. Setup maps a step from 0 to 4 onto four flags: rocks shown,
 * rocks moving, mountains breathing and sun animating. Update animates whichever flags are set,
 * using cosine waves on the shared time since load. Each step adds one effect to the previous one,
 * and any other step value leaves the current state unchanged.
 */
using EvroVel.Tool;
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class StageBgGobi : MonoBehaviour, IStageBg
{
    public float MountainBreathSpeed = 7f;
    public float MountainBreathOffset = 1f;

    public float SunAnimSpeed = 7f;

    public Transform[] AllRock;
    public Transform[] AllRuins;
    public Transform Mountain0;
    public Transform Mountain1;
    public Transform Sun;

    private bool _mountainBreath = false;
    private bool _rockMoving = false;
    private bool _sunAnim = false;

    /// <summary>
    /// Step 0 turns everything off, step 1 starts mountain breathing, step 2 shows the rocks, step
    /// 3 starts the sun and step 4 sets the rocks moving.
    /// </summary>
    public void Setup(int step)
    {
        // 0    ：  0  山无起伏        | 山无起伏        | 石头              | 不动    | 不转动
        if (step == 0)
        {
            ShowRock(false);
            ShowRockMoving(false);
            ShowMountainBreath(false);
            ShowSunAnim(false);
            return;
        }

        // 520  ：  1  山轻微起伏       | 山轻微起伏        | 石头              | 不动    | 不转动
        if (step == 1)
        {
            ShowRock(false);
            ShowRockMoving(false);
            ShowMountainBreath(true);
            ShowSunAnim(false);
            return;
        }


        // 600  ：  2  山轻微起伏、石头    | 山轻微起伏        | 石头              | 不动    | 不转动
        if (step == 2)
        {
            ShowRock(true);
            ShowRockMoving(false);
            ShowMountainBreath(true);
            ShowSunAnim(false);
            return;
        }

        // 721  ：  3  圆问题暂停，转镜      | 山轻微起伏        | 石头              | 不动    | 转动
        if (step == 3)
        {
            ShowRock(true);
            ShowRockMoving(false);
            ShowMountainBreath(true);
            ShowSunAnim(true);
            return;
        }

        // 870  ：  4  山石光镜动起来       | 山动（同时）      | 石头起伏动起来（同时）| 动了起来    | 转动
        if (step == 4)
        {
            ShowRock(true);
            ShowRockMoving(true);
            ShowMountainBreath(true);
            ShowSunAnim(true);
            return;
        }
    }

    private void ShowRock(bool show)
    {
        foreach (var stone in AllRock)
        {
            stone.gameObject.SetActive(show);

            if (show)
            {
                // Random.Range with int arguments returns -1 or 0, so each showing shifts a rock
                // 2.5 units left or not at all. These shifts add up over repeated calls, and the
                // height gets a new random value between 0.7 and 1.
                stone.localPosition += Vector3.right * Random.Range(-1, 1) * 2.5f;
                stone.localScale = new Vector3(1, Random.Range(0.7f, 1), 1);
            }
        }
    }

    private void ShowMountainBreath(bool show)
    {
        _mountainBreath = show;

        // Update stops touching the mountains while the flag is off, so their scale is reset here.
        if (!_mountainBreath)
        {
            Mountain0.transform.localScale = Vector3.one;
            Mountain1.transform.localScale = Vector3.one;
        }
    }

    private void ShowRockMoving(bool b)
    {
        _rockMoving = b;
    }

    private void ShowSunAnim(bool b)
    {
        _sunAnim = b;
        if (!_sunAnim)
        {
            Sun.localScale = Vector3.one;
            Sun.localRotation = Quaternion.identity;
        }
        
        // Every call nudges the sun up to 3.5 units sideways, adding to earlier shifts.
        Sun.localPosition += Vector3.right * Random.Range(-1f, 1f) * 3.5f;
    }

    private void Update()
    {
        if (_mountainBreath)
        {
            // Each mountain's height swings between 0.95 and 1.05, and the second runs
            // MountainBreathOffset radians ahead of the first.
            var value0 = Utility.Remap(Mathf.Cos(WbtTree.GeneralTimeSinceLoad * MountainBreathSpeed), -1f, 1f, -0.05f, 0.05f);
            Mountain0.transform.localScale = new Vector3(1, 1 + value0, 1);
            var value1 = Utility.Remap(Mathf.Cos(WbtTree.GeneralTimeSinceLoad * MountainBreathSpeed + MountainBreathOffset), -1f, 1f, -0.05f, 0.05f);
            Mountain1.transform.localScale = new Vector3(1, 1 + value1, 1);
        }

        if (_rockMoving)
        {
            for (int i = 0; i < AllRock.Length; i++)
            {
                var rock = AllRock[i];

                // Rock heights range from 0.9 to 1, and each rock's phase is shifted by i times
                // the offset plus 0.1. These heights override the random heights set by ShowRock.
                var value = Utility.Remap(Mathf.Cos(
                        WbtTree.GeneralTimeSinceLoad * MountainBreathSpeed + i * (MountainBreathOffset + 0.1f)),
                    -1f, 1f, -0.1f, 0f);
                rock.localScale = new Vector3(1, 1 + value, 1);
            }
        }

        if (_sunAnim)
        {
            var value0 = Utility.Remap(Mathf.Cos(WbtTree.GeneralTimeSinceLoad * SunAnimSpeed), -1f, 1f, -0.2f, 0.2f);
            // Width and height swing in opposite directions by up to 0.2, while the sun spins 90
            // degrees per second.
            Sun.localScale = new Vector3(1 + value0, 1 - value0, 1);
            Sun.Rotate(0, 0, (WbtTree.GeneralDeltaTime) * 90, Space.Self);
        }
    }
}

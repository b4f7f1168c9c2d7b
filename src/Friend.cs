/*
 * Owns the optional parts of an ally: a pawn, a far camp, a near camp and a panel. Init moves the
 * root to the origin, instantiates each assigned prefab as a child and caches its component; a
 * part whose prefab is unset stays null. Each TurnOn/TurnOff pair places a part and shows or hides
 * it. Placement can snap to ground with a short downward raycast onto normal platforms. TurnOffAll
 * hides every created part at once. Init must run before the other calls, since they read the
 * cached parts.
 */
using UnityEngine;
using ALRARO.VeldaRia;

/// <summary>
/// 友军 随HLB而行
/// </summary>
public class Friend : MonoBehaviour
{
    public GameObject FriendPawnPrefab;
    public GameObject FriendCampFarPrefab;
    public GameObject FriendCampNearPrefab;
    public GameObject FriendPanelPrefab;

    private FriendPawn _friendPawn;
    private FriendCampFar _friendCampFar;
    private FriendCampNear _friendCampNear;
    private FriendPanel _friendPanel;
    
    public FriendPawn FriendPawn => _friendPawn;
    public FriendCampNear FriendCampNear => _friendCampNear;
    
    public void Init()
    {
        transform.position = Vector3.zero;
        
        if (FriendPawnPrefab)
        {
            var instance = Instantiate(FriendPawnPrefab, transform);
            _friendPawn = instance.GetComponent<FriendPawn>();
        }

        if (FriendCampFarPrefab)
        {
            var instance = Instantiate(FriendCampFarPrefab, transform);
            _friendCampFar = instance.GetComponent<FriendCampFar>();
        }

        if (FriendCampNearPrefab)
        {
            var instance = Instantiate(FriendCampNearPrefab, transform);
            _friendCampNear = instance.GetComponent<FriendCampNear>();
        }

        if (FriendPanelPrefab)
        {
            var instance = Instantiate(FriendPanelPrefab, transform);
            _friendPanel = instance.GetComponent<FriendPanel>();
        }
    }

    #region 行走

    public void TurnOnFriendPawn(Vector3 spawnPoint, Quaternion spawnRot, bool alignToGround, bool comeOutAnimation)
    {
        if (!_friendPawn)
            return;
        
        // The rotation is set here and kept; with alignToGround only the position is then replaced
        // by the ground hit.
        var t = _friendPawn.transform;
        t.position = spawnPoint;
        t.rotation = spawnRot;

        if (alignToGround)
        {
            // The ground normal is discarded for the pawn, so it is not tilted to slopes the way
            // the camps are.
            GetAlignToGroundPos(spawnPoint, out var resultPos, out var resultNormal);
            _friendPawn.transform.position = resultPos;
        }
        
        if (comeOutAnimation)
        {
            _friendPawn.ToComeOutState();
        }
        else
        {
            _friendPawn.ToShowState();
        }
    }

    /// <summary>
    /// Casts 10 units down from 5 units above startPos, so ground up to 5 units above or below is
    /// found; from y = 3 the ray spans y = 8 to y = -2. With no hit, both the point and the normal
    /// are zero vectors.
    /// </summary>
    private void GetAlignToGroundPos(Vector2 startPos, out Vector2 resultPos, out Vector2 resultNormal)
    {
        var detectedLength = 10f;
        var hit = Physics2D.Raycast(startPos + Vector2.up * detectedLength / 2, Vector2.down,
            detectedLength, (int)HyLayer.LayerMask_OnlyNormalPlatform);
        resultPos = hit.point;
        resultNormal = hit.normal;
    }

    public void SetPawnFaceHlb()
    {
        if(!_friendPawn)
            return;
        // Passes true when the HuangLaoBing lies at a smaller x than the pawn; equal x passes
        // false.
        var dir = BattleLogic.Instance.HuangLaoBing.transform.position - _friendPawn.transform.position;
        _friendPawn.SetFace(dir.x < 0);
    }

    public void TurnOffFriendPawn()
    {
        if (!_friendPawn)
            return;
        
        _friendPawn.Hide();
    }

    #endregion

    #region 露营

    /// <summary>
    /// 开启友军露营
    /// </summary>
    /// <param name="spawnPoint">露营中心的出生点</param>
    /// <param name="parent">露营坐标跟随谁</param>
    public void TurnOnCampFar(Vector3 spawnPoint, Transform parent, bool alignToGround, bool fadeIn)
    {
        if (!_friendCampFar)
            return;

        // 在某个随机范围内随机生成
        spawnPoint.x += Random.Range(-1f, 1f);
        // The random shift of up to one unit either way is applied before the ground snap, so the
        // raycast starts from the shifted x.
        _friendCampFar.transform.position = spawnPoint;
        
        // 对齐地面
        if (alignToGround)
        {
            GetAlignToGroundPos(spawnPoint, out var resultPos, out var resultNormal);
            _friendCampFar.transform.position = resultPos;
            // SignedAngle from up to the ground normal tilts the camp to the slope: a flat floor
            // gives 0, and a normal leaning toward -x gives a positive angle.
            var rot = Vector2.SignedAngle(Vector2.up, resultNormal);
            _friendCampFar.transform.eulerAngles = new Vector3(0, 0, rot);
        }

        // Runs after placement because SetFollow records the current gap to parent as the
        // constraint offset, so the camp keeps the pose just set.
        _friendCampFar.SetFollow(parent);
        if (fadeIn)
        {
            _friendCampFar.FadeIn();
        }
        else
        {
            _friendCampFar.Show();
        }
    }

    public void TurnOffFriendCampFar(bool fadeOut)
    {
        if (!_friendCampFar)
            return;

        if (fadeOut)
        {
            _friendCampFar.FadeOut();
        }
        else
        {
            _friendCampFar.Hide();
        }
    }

    public void TurnOnCampNear(Vector3 spawnPoint, bool alignToGround, bool comeOutAnimation)
    {
        if (!FriendCampNearPrefab)
        {
            // Checks the prefab rather than the cached instance, so this guard only reports a
            // missing prefab setting.
            Debug.LogWarning($"{name} 没有配置 CampNear，无法 TurnOnCampNear");
            return;
        }
        
        _friendCampNear.transform.position = spawnPoint;
        
        
        // Same ground snap and slope tilt as the far camp, but with no random shift and no follow
        // target.
        if (alignToGround)
        {
            GetAlignToGroundPos(spawnPoint, out var resultPos, out var resultNormal);
            _friendCampNear.transform.position = resultPos;
            var rot = Vector2.SignedAngle(Vector2.up, resultNormal);
            _friendCampNear.transform.eulerAngles = new Vector3(0, 0, rot);
        }

        if (_friendCampNear)
        {
            if (comeOutAnimation)
            {
                _friendCampNear.FadeIn();
            }
            else
            {
                _friendCampNear.Show();
            }
        }
    }
    
    public void TurnOffFriendCampNear(bool fadeOut)
    {
        if (!_friendCampNear)
            return;

        if (fadeOut)
        {
            _friendCampNear.FadeOut();
        }
        else
        {
            _friendCampNear.Hide();
        }
    }

    #endregion

    #region 载物

    /// <summary>
    /// 开启友军载物平台
    /// </summary>
    public void TurnOnFriendPanel()
    {
        if (!_friendPanel)
            return;

        // Needs the pawn part as well, since the panel is placed at the pawn's current position.
        _friendPanel.transform.position = _friendPawn.transform.position;
        _friendPanel.TurnOn();
        _friendPanel.ToWaitState();
        _friendPanel.RefreshContent();
    }

    public void TurnOffFriendPanel()
    {
        if (!_friendPanel)
            return;

        _friendPanel.TurnOff();
    }

    #endregion

    /// <summary>
    /// Hides each part instantly with no fades and skips parts that were never created.
    /// </summary>
    public void TurnOffAll()
    {
        if (_friendPawn)
            _friendPawn.Hide();

        if (_friendCampFar)
            _friendCampFar.Hide();

        if (_friendCampNear)
            _friendCampNear.Hide();

        if (_friendPanel)
            _friendPanel.TurnOff();
    }
}

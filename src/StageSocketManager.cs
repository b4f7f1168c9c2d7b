/*
 * Indexes placement points in a stage by name prefix and hands them out, optionally only those far
 * from the player socket. Init collects the direct children of SocketContainer and every
 * SocketMarker-tagged object under this stage, groups each under its name before the first dot,
 * then shuffles each group. The lookups read that index, so Setup or Init must run first.
 * RandomGetSocketInfo falls back to another group or to a fixed point when nothing fits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ALRARO.VeldaRia;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class StageSocketManager : MonoBehaviour
{
    public Transform SocketContainer;

    /// <summary>
    /// Minimum distance from the player socket for far-away requests. It is also the size of each
    /// coordinate of the fallback point.
    /// </summary>
    private const float HlbSafeRadius = 10f;

    private Dictionary<string, List<Transform>> _socketDic;
    public Dictionary<string, List<Transform>> SocketDic => _socketDic;

    void Awake()
    {
    }

    private void OnDestroy()
    {
    }

    public void Init()
    {
        _socketDic = new Dictionary<string, List<Transform>>();

        // Enumerating a Transform yields only its direct children. Deeper sockets are indexed only
        // if they are tagged.
        foreach (Transform o in SocketContainer)
        {
            AddTransformToIndex(o);
        }

        var stageTransform = transform;

        foreach (GameObject go in GameObject.FindGameObjectsWithTag("SocketMarker"))
        {
            var t = go.transform;
            // The tag search covers the whole scene, so this keeps only markers under this stage.
            // A tagged direct child of SocketContainer passes both loops and is indexed twice.
            if (t.IsChildOf(stageTransform))
            {
                AddTransformToIndex(t);
            }
        }

        foreach (var sockets in _socketDic)
        {
            // Groups are reordered with Shuffle here and again on every RandomGetSocketInfo call.
            sockets.Value.Shuffle();
        }
    }

    private void AddTransformToIndex(Transform t)
    {
        // The key is the name up to the first dot: "Enemy.1" and "Enemy.2" share the key "Enemy",
        // and a name without a dot is its own key.
        string key = t.name.Split('.')[0];
        if (!_socketDic.TryGetValue(key, out var list))
        {
            list = new List<Transform>();
            _socketDic.Add(key, list);
        }

        list.Add(t);
    }

    /// <summary>
    /// 由 id 获取是否有空余的 socket
    /// 如果有多个 socket，每次都以随机顺序检查
    /// </summary>
    /// <param name="key"></param>
    /// <param name="farFromHlbSocket">自动选择 socket 时是否离玩家太近</param>
    /// <param name="socketPos"></param>
    /// <param name="socketRot"></param>
    /// <returns></returns>
    public bool RandomGetSocketInfo(string key, bool farFromHlbSocket, out Vector2 socketPos, out Quaternion socketRot)
    {
        // The fallback point is (-10, 10) or (10, 10), with the side picked at random. It is used
        // when no socket qualifies.
        Vector2 fallback = new Vector2(Random.value > 0.5f ? -HlbSafeRadius : HlbSafeRadius, HlbSafeRadius);

        var isFound = true;

        if (!_socketDic.TryGetValue(key, out var all))
        {
            // An unknown key borrows the first group in dictionary order, or an empty list when
            // there are none. The method then returns false even if it hands back a socket from
            // that group.
            all = _socketDic.Values.Count > 0 ? _socketDic.Values.First() : new();

            isFound = false;
        }

        // The stored list is shuffled in place, so GetAllSocket and GetFirstSocket also see the
        // new order.
        all.Shuffle();

        if (farFromHlbSocket)
        {
            foreach (var t in all)
            {
                // Requires an "Hlb" group. Without one, GetAllSocket returns null and the indexing
                // throws.
                var hlbTransform = GetFirstSocket("Hlb");
                var distance = Vector2.Distance(t.position, hlbTransform.position);
                // The comparison is strict. A socket 12 units away qualifies, while one exactly 10
                // or 8 units away is skipped.
                var canUseThisSocket = distance > HlbSafeRadius;
                Debug.Log($"距离 hlb socket 太近，忽略。{t.name} {distance}");
                // Draws a green line for a usable socket and a red one otherwise, shown for one
                // second.
                Debug.DrawLine(t.position, hlbTransform.position, canUseThisSocket ? Color.green : Color.red, 1f);

                if (canUseThisSocket)
                {
                    Debug.Log($"申请离 hlb 有一定距离的 socket 成功 {t.name}: {HlbSafeRadius}");
                    socketPos = t.position;
                    socketRot = t.rotation;
                    return isFound;
                }
            }

            Debug.LogWarning($"申请离 hlb 有一定距离的 socket 失败: {key}: {HlbSafeRadius}");

            // When no candidate is far enough away, the caller gets the fallback point and false.
            socketPos = fallback;
            socketRot = Quaternion.identity;
            return false;
        }

        // Without the distance requirement, the first entry after shuffling is returned.
        if (all.Count > 0)
        {
            socketPos = all[0].position;
            socketRot = all[0].rotation;
            return isFound;
        }

        Debug.LogWarning("SocketDic 中没有值");
        socketPos = fallback;
        socketRot = Quaternion.identity;
        return false;
    }

    /// <summary>
    /// Finds SocketContainer by name under this stage, then builds the index. If the container is
    /// missing, it logs an error and leaves the index unbuilt.
    /// </summary>
    public void Setup()
    {
        SocketContainer = transform.Find("SocketContainer");
        if (!SocketContainer)
        {
            Debug.LogError("SocketContainer 找不到");
            return;
        }

        Init();
    }

    /// <summary>
    /// Moves three named friend sockets to fixed world positions at height 4.45: centre, 4 to the
    /// left and 4 to the right. The index holds the same Transforms, so lookups see the new
    /// positions without re-indexing.
    /// </summary>
    public void SetupFriendSocket()
    {
        var teleport = transform.Find("SocketContainer/Friend_Teleport");
        teleport.transform.position = new Vector3(0, 4.45f, 0f);

        var main = transform.Find("SocketContainer/Friend_Main");
        main.transform.position = new Vector3(-4, 4.45f, 0f);

        var side = transform.Find("SocketContainer/Friend_Side");
        side.transform.position = new Vector3(4, 4.45f, 0f);
    }

    /// <summary>
    /// 获取所有的 socket
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public List<Transform> GetAllSocket(string key)
    {
        // Returns the stored list itself, so changes made by the caller alter the index. An empty
        // group is returned after an error log, and an unknown key logs an error and returns null.
        if (_socketDic.TryGetValue(key, out var result))
        {
            if (result.Count == 0)
            {
                Debug.LogError("result 中没有东西 " + key);
            }

            return result;
        }

        Debug.LogError("找不到 key " + key);
        return null;
    }

    public Transform GetFirstSocket(string key)
    {
        // Throws when the group is empty or the key is unknown.
        return GetAllSocket(key)[0];
    }

    public Vector2 GetFirstSocketPos(string key)
    {
        return GetFirstSocket(key).position;
    }
}

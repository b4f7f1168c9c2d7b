/*
 * Builds stacked levels of platforms above this transform, one level per LevelConfig. Each level's
 * slots are spread across Width, staggered by a quarter step that alternates from level to level,
 * and jittered inside an ellipse. Some platforms per level are removed at random, the whole layout
 * may be mirrored, and then up to MAX_ITERATE passes optionally snap platforms to terrain and push
 * apart pairs that are too close. Platforms left above HighLimit are destroyed at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#region Math

using Vector3 = UnityEngine.Vector3;

#endregion

public class PlatformPlacerMountain : MonoBehaviour
{
    private const int MAX_ITERATE = 20;

    [Serializable]
    private class LevelConfig
    {
        /// <summary>
        /// Number of slot points on this level; ForEachSlotPoints divides Width by one less than
        /// this.
        /// </summary>
        public int ColumnCount;
        /// <summary>
        /// Number of removal attempts on this level, each passed through RandomUtil.Check with
        /// RemoveRate.
        /// </summary>
        public int RemoveChance;

        [Range(0f, 1f)] public float RemoveRate = 0.5f;
    }
    

    /// <summary>
    /// One entry per level, bottom to top; by default there are four levels with 2, 3, 3 and 4
    /// columns.
    /// </summary>
    [SerializeField]
    private LevelConfig[] ColumnCounts = new LevelConfig[]
    {
        new LevelConfig { ColumnCount = 2, RemoveChance = 0 },
        new LevelConfig { ColumnCount = 3, RemoveChance = 1 },
        new LevelConfig { ColumnCount = 3, RemoveChance = 2 },
        new LevelConfig { ColumnCount = 4, RemoveChance = 1 }
    };

    private int LevelCount => ColumnCounts.Length;
    
    public float Width = 10f;
    
    public float LevelHeight = 3f;
    
    public Vector2 PlatformRandomExtent = new Vector2(2f, 0.5f);
    
    public float PlatformPlaceDistance = 6f;

    public float PlatformPushDistance = 1f;

    /// <summary>
    /// 高于这个值的平台会被删掉
    /// </summary>
    public float HighLimit = 17f;

    public GameObject[] PlatformPrefabs;

    public bool SnapToTerrain;

    [Range(0f, 1f)]
    /// <summary>
    /// 此数值为内部随机用的中心区域占整体区域的比例。
    /// </summary>
    public float InternalRatio = 0.5f;

    /// <summary>
    /// With the defaults this is 4 × 3 = 12; the gizmo box spans from the origin up to this height.
    /// </summary>
    private float Height => LevelCount * LevelHeight;
    
    private void OnDrawGizmosSelected()
    {
        var point = transform.position;

        Gizmos.color = new Color(1f, 1f, 1f, 0.25f);
        Gizmos.DrawCube(point + Vector3.up * Height / 2, new Vector3(Width, Height));

        ForEachSlotPoints((localPoint, _) =>
        {
            Gizmos.color = new Color(1f, 1f, 0f, 0.25f);
            Gizmos.DrawSphere(localPoint, 0.5f);
            Gizmos.color = Color.yellow;
            Gizmos.DrawWireCube(localPoint, PlatformRandomExtent * 2);
        });
    }

    public void Placement()
    {
        var root = transform;
        GameObjectUtil.DestroyChildren(root);

        // Each level gets its own list from Select; repeating a single new List would make every
        // level share one instance.
        var levels = Enumerable.Repeat<List<GameObject>>(null, LevelCount).Select(_ => new List<GameObject>())
            .ToList();

        var allPlatforms = new List<GameObject>();
        ForEachSlotPoints((point, level) =>
        {
            var offset = RandomUtil.RandomPointInEllipse(PlatformRandomExtent, InternalRatio);
            var position = point + offset;
            var go = Instantiate(RandomUtil.RandomPick(PlatformPrefabs), position,
                Quaternion.identity, root);

            levels[level].Add(go);
            allPlatforms.Add(go);
        });


        for (var i = 0; i < levels.Count; i++)
        {
            var level = levels[i];
            var count = ColumnCounts[i].RemoveChance;
            var rate = ColumnCounts[i].RemoveRate;
            for (var j = 0; j < count; j++)
            {
                if (RandomUtil.Check(rate))
                {
                    // A shuffle followed by popping the last element removes a random platform.
                    // DestroyImmediate removes it before the later steps, but allPlatforms still
                    // holds a reference to it until the RemoveAll below.
                    RandomUtil.Shuffle(level);
                    UnityEngine.Object.DestroyImmediate(level.PopLast());
                }
            }
        }

        if (RandomUtil.Check(0.5f))
        {
            var localScale = root.localScale;
            // Half the time the root is mirrored on x, and its y and z scale are reset to 1.
            root.localScale = new Vector3(-localScale.x, 1, 1);
        }
        
        var platforms = levels.SelectMany(level => level).ToArray();

        for (var limit = 0; limit < MAX_ITERATE; limit++)
        {
            
            if (SnapToTerrain)
            {
                foreach (var platform in platforms)
                {
                    var point = (Vector2) platform.transform.position;
                    var mask = LayerMask.GetMask("NormalPlatform");
                    var distance = 4f;
                    var start = point;
                    // Casts a 2 × 0.1 box 4 units down from the platform's centre; on a hit the
                    // platform sits LevelHeight above the hit point.
                    var size = new Vector2(2, 0.1f);
                    var hit = Physics2D.BoxCast(start, size, 0, Vector2.down, distance, mask);
                    if (hit)
                    {
                        point.y = hit.point.y + LevelHeight;
                        platform.transform.position = point;
                    }
                }
            }

            // Builds every ordered pair and keeps only those where the first id is smaller, so
            // each unordered pair is checked once and self-pairs are dropped.
            var problems = platforms
                .SelectMany(item1 => platforms, (item1, item2) => (item1, item2))
                .Where(a => a.item1.GetInstanceID() < a.item2.GetInstanceID())
                .Where(a => DistanceCheck(a.item1, a.item2))
                .Select(a => Tuple.Create(a.item1, a.item2))
                .ToArray();

            if (problems.Length == 0)
            {
                Debug.Log($"迭代 {limit} 次时满足条件");
                break;
            }

            var moves = new Dictionary<GameObject, List<Vector3>>();

            foreach (var (item1, item2) in problems)
            {
                if (!moves.TryGetValue(item1, out var moveList1))
                {
                    moveList1 = new List<Vector3>();
                    moves.Add(item1, moveList1);
                }

                if (!moves.TryGetValue(item2, out var moveList2))
                {
                    moveList2 = new List<Vector3>();
                    moves.Add(item2, moveList2);
                }

                var pos1 = item1.transform.position;
                var pos2 = item2.transform.position;
                var mid = (pos1 + pos2) / 2;

                // Each platform of a pair is aimed at a spot PlatformPlaceDistance from their
                // midpoint along their shared line. For example, (0,0) and (2,0) have midpoint
                // (1,0), so they move by (-5,0) and (5,0) with the default 6.
                var align = (pos1 - mid).normalized;
                var backMove1 = mid + align * PlatformPlaceDistance - pos1;
                var backMove2 = mid - align * PlatformPlaceDistance - pos2;

                moveList1.Add(backMove1);
                moveList2.Add(backMove2);
            }

            // Moves are applied only after every pair is processed, so each pass works from the
            // same positions, and a platform in several pairs gets its move lists combined by
            // ListUtil.CenterOfMass. If MAX_ITERATE passes leave pairs too close, the loop simply
            // ends.
            foreach (var (item1, item2) in moves)
            {
                var trans = item1.transform;
                var move = ListUtil.CenterOfMass(item2);
                trans.position += move;
            }
        }

        // Unity's destroyed-object check drops the platforms removed above, so RemoveTooHigh
        // touches only live ones.
        allPlatforms.RemoveAll(platform => !platform);
        RemoveTooHigh(allPlatforms);
    }

    private void RemoveTooHigh(List<GameObject> platforms)
    {
        foreach (var platform in platforms)
        {
            // HighLimit is compared against world y, not height above this placer.
            if (platform.transform.position.y > HighLimit)
            {
                Destroy(platform);
            }
        }
    }

    private bool DistanceCheck(GameObject item1, GameObject item2)
    {
        // Every prefab in PlatformPrefabs needs a Platform component; a pair is too close when
        // their centres are nearer than the sum of half widths plus PlatformPushDistance. For
        // example, widths 4 and 2 with push 1 give a limit of 4.
        var p1 = item1.GetComponent<Platform>();
        var p2 = item2.GetComponent<Platform>();
        var dis = p1.ReferenceWidth / 2f + p2.ReferenceWidth / 2f + PlatformPushDistance;
        var bool1 = Vector3.Distance(item1.transform.position, item2.transform.position) < dis;
        return bool1;
    }

    private void ForEachSlotPoints(Action<Vector3, int> iterator)
    {
        var point = transform.position;

        for (var i = 0; i < LevelCount; i++)
        {
            // Level i sits (i + 1) level heights above the origin, so the lowest level is one
            // LevelHeight up and the highest is at Height.
            var thisHeight = point.y + (i + 1) * LevelHeight;

            var left = point.x - Width / 2;
            var right = point.x + Width / 2;
            var col = ColumnCounts[i].ColumnCount;
            // The spacing of col points spread from one end of Width to the other. For example,
            // with Width 10 and 3 columns this is 5, giving a shift of 1.25: left on even levels,
            // right on odd ones.
            var stepLen = Width / (col - 1);

            Vector3 offset = i % 2 == 0 ? new Vector3(-stepLen / 4, 0) : new Vector3(stepLen / 4, 0);
            var slotPoints = GeneratorUtils.SliceLine(new Vector3(left, thisHeight), new Vector3(right, thisHeight), col);

            foreach (var slotPoint in slotPoints)
            {
                var localPoint = slotPoint + offset;
                iterator.Invoke(localPoint, i);
            }
        }
    }
}

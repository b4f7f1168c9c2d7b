/*
 * Describes how a spawn point is chosen and resolves it in AcquirePoint. In Socket mode the point
 * is a random socket from the stage's socket manager, plus a fixed offset and a random one. In
 * AroundHlb mode it is a random point on an upper arc around BattleLogic's HuangLaoBing.
 */
using System;
using UnityEngine;
using ALRARO.VeldaRia;

[Serializable]
public class SocketAcquirement
{
    public TypeEnum Type;

    public enum TypeEnum
    {
        Socket,
        AroundHlb,
    }

    public string SocketKey = "InSky";

    public Vector2 Offset = new(0, 2.5f);

    public Vector2 Size = new(5, 5);

    public const float MinRadius = 6f;

    public const float MaxRadius = 9f;

    private const float FarFromHlbRadius = 15;

    public static bool AcquirePoint(SocketAcquirement sa, out Vector2 pos, out Quaternion rot, bool farFromHlb,
        StageSocketManager ssManager)
    {
        switch (sa.Type)
        {
            case TypeEnum.Socket:
            {
                var success = ssManager.RandomGetSocketInfo(sa.SocketKey, farFromHlb, out var socketPos,
                    out var socketRot);

                // pos is computed even when no socket was found and is returned along with success
                // false.
                var offset = (Vector2)RandomUtil.RandomPointInRectangle(sa.Size / 2f);

                pos = socketPos + sa.Offset + offset;
                rot = socketRot;

                return success;
            }

            case TypeEnum.AroundHlb:
            {
                // y is fixed at 0.5, so the direction always points upward, at least about 27
                // degrees above horizontal.
                var positionDirectionDirection = new Vector2(UnityEngine.Random.Range(-1f, 1f), 0.5f).normalized;

                pos = BattleLogic.Instance.HuangLaoBing.CenterPosition;
                var radius = UnityEngine.Random.Range(6f, 9f);

                // The rolled radius never exceeds 9, so far mode always places the point 15 units
                // out.
                if (farFromHlb && radius < FarFromHlbRadius)
                {
                    radius = FarFromHlbRadius;
                }

                pos += positionDirectionDirection * radius;
                rot = Quaternion.identity;
                return true;
            }

            default:
            {
                Debug.LogWarning($"not supported type: {nameof(Type)}");
                pos = Vector2.up * 14;
                rot = Quaternion.identity;
                return false;
            }
        }
    }
}

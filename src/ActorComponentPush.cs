/*
 * Turns overlaps reported by child PushBoxes into a separation velocity that other code reads
 * through PushVelocity and clears with ClearPushVelocity. Awake registers PushCallback on every
 * child box, and each callback overwrites the stored velocity. After EnablePush(false), callbacks
 * zero the velocity instead.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

#pragma warning disable CS0414

[DisallowMultipleComponent]
public class ActorComponentPush : MonoBehaviour
{
    private const float PushScale = 0.67f;

    public bool EnableX = true;
    public bool EnableY = true;
    
    private bool _enablePush;
    private Vector2 _pushDir;
    
    private const float PushDuration = 0.1f;

    private Rigidbody2D _rigid;
    private Vector2 _pushVelocity;
    private PushBox[] _pushBoxArr;

    public Vector2 PushVelocity => _pushVelocity;

    private void Awake()
    {
        _enablePush = true;

        _rigid = GetComponent<Rigidbody2D>();
        _pushBoxArr = GetComponentsInChildren<PushBox>();
        foreach (var pb in _pushBoxArr)
        {
            pb.Register(PushCallback);
        }
    }

    private void PushCallback(PushBox self, PushBox other)
    {
        if (!_enablePush)
        {
            _pushVelocity = Vector2.zero;
            return;
        }

        // Points from the other box's centre toward this one, so the push moves away from the
        // other actor.
        _pushDir = self.GetCollider().bounds.center - other.GetCollider().bounds.center;
        _pushDir.Normalize();
        if (EnableX)
        {
            // A zero on an enabled axis, as when centres line up, gets a random value in -1..1 so
            // stacked actors still separate; the vector is not normalized again after this.
            if (_pushDir.x == 0)
                _pushDir.x = Random.Range(-1f, 1f);
        }
        else
        {
            _pushDir.x = 0;
        }

        if (EnableY)
        {
            if (_pushDir.y == 0)
                _pushDir.y = Random.Range(-1f, 1f);
        }
        else
        {
            _pushDir.y = 0;
        }

        // e.g. direction (1, 0) gives (0.67, 0) times WbtTree.GeneralScale.
        _pushVelocity = _pushDir * PushScale * WbtTree.GeneralScale;
    }

    public void ClearPushVelocity()
    {
        _pushVelocity = Vector2.zero;
    }

    public void EnablePush(bool enable)
    {
        _enablePush = enable;
    }

    public void EnablePushBoxes(bool enable)
    {
        foreach (var pb in _pushBoxArr)
        {
            pb.gameObject.SetActive(enable);
        }
    }
}

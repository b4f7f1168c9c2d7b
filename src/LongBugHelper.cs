/*
 * Drives one long bug. It applies a LongBugProfile to the wave, recorder and slot components, and
 * moves the body forward along its right axis each frame. It also feeds the head-to-HuangLaoBing
 * distance and a repeating bite sound to audio. Damage taken while alive is summed so ShouldIDash
 * can report when DashHp is reached, until ResetLostHp clears it. The wandering and dashing
 * helpers return entry points and facing angles for the bug's side of the world, and RotateToPoint
 * turns it toward a point at a capped rate.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;

public class LongBugHelper : MonoBehaviour
{
    public float MaxWanderingHeight;
    public float MinWanderingHeight;
    public float WanderingWidth;

    public float DashHp;
    public float DashingDistance;

    public LongBugIncubator Incubator;
    public LongBugProfile Profile;
    public WaveMotion Wave;
    public LongBugSlotControl2 SlotControl;
    public StepRecorder Recorder;
    public ActorComponentMovement Movement;
    public ActorComponentHp Hp;

    // 运行时变量
    private float _appliedSpeed;
    /// <summary>
    /// Damage summed since the last ResetLostHp; only hits the bug survives are counted.
    /// </summary>
    private float _lostHp;
    private float _audioTimer;

    private void OnEnable()
    {
        if (Profile)
        {
            // A profile set in the inspector is applied again on each enable, so speed and wave
            // values return to it.
            ApplyProfile(Profile);
        }

        Hp.OnGotDamageAlive += HandleGotDamage;
    }

    private void OnDisable()
    {
        Hp.OnGotDamageAlive -= HandleGotDamage;
    }

    private void Update()
    {
        Movement.SetVelocity(transform.right * _appliedSpeed);

        // 长条音效的距离参数
        {
            var hlbPosition = BattleLogic.Instance.HuangLaoBing.CenterPosition;
            // Distance is measured from the incubator's head transform, not from this object.
            var centerDist = Vector2.Distance(Incubator.HeadTransform.position, hlbPosition);
            HyAudio.SetRTPC(AK.GAME_PARAMETERS.LONGBUGHLBDISTANCE, centerDist, gameObject);

            _audioTimer -= WbtTree.GeneralDeltaTime;
            if (_audioTimer <= 0)
            {
                HyAudio.PostEvent(AK.EVENTS.PLAY_LONGBUGBITE, gameObject);
                // Counts down in GeneralDeltaTime, so the bite sound repeats about every third of
                // a second and stops repeating while that delta is zero.
                _audioTimer = 0.333f;
            }
        }
    }

    private void HandleGotDamage(HitHurtEventData eventData)
    {
        _lostHp += eventData.Damage;
    }

    public void Init()
    {
        // Order matters. The incubator spawns bombers at slot positions that SlotControl.Init has
        // just put back at this object's position.
        Recorder.Init();
        SlotControl.Init();
        Incubator.Init();
    }

    public void ApplyProfile(LongBugProfile profile)
    {
        // 正弦波
        Wave.AmplitudeHorizontal = profile.HorizontalAmplitude;
        Wave.AmplitudeVertical = profile.VerticalAmplitude;
        Wave.FrequencyHorizontal = profile.HorizontalFrequency;
        Wave.FrequencyVertical = profile.VerticalFrequency;
        Wave.Phase = profile.Phase;

        // 槽位
        Recorder.Interval = profile.SlotInterval;
        SlotControl.SeekSpeed = profile.SeekSpeed;
        SlotControl.SeekRatio = profile.SeekRatio;
        SlotControl.ArrivalDistance = profile.ArrivalDistance;
        SlotControl.MaxSteeringForce = profile.MaxSteeringForce;

        _appliedSpeed = profile.Speed;
    }

    public float GetWanderingRotation()
    {
        // A bug on the right half (x > 0) gets 180°, which points its right axis to the left.
        if (transform.position.x > 0)
        {
            // 在右侧，则朝左方向
            return 180f;
        }

        return 0f;
    }

    public Vector2 GetWanderingEnterPoint()
    {
        var vertical = Random.Range(MinWanderingHeight, MaxWanderingHeight);
        // The point sits on the bug's own side, half the width from x = 0. Example: WanderingWidth
        // 20 and a bug at x = 3 give (10, random height).
        var horizontal = WanderingWidth / 2;
        if (transform.position.x > 0)
        {
            return new Vector2(horizontal, vertical);
        }

        return new Vector2(-horizontal, vertical);
    }

    public float GetDashingRotation()
    {
        var hlbPosition = BattleLogic.Instance.HuangLaoBing.CenterSocket.position;
        var linePosition = transform.position;
        var direction = hlbPosition - linePosition;
        // LookRotation with the up axis set to the direction turned 90° makes the right axis point
        // along the direction. The z angle is returned in the 0..360 range.
        var toDirectionRotation = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0f, 0f, 90f) * direction);
        return toDirectionRotation.eulerAngles.z;
    }

    public Vector2 GetDashingEnterPoint()
    {
        var hlbPosition = BattleLogic.Instance.HuangLaoBing.CenterSocket.position;
        var linePosition = transform.position;
        var direction = hlbPosition - linePosition;

        var enterY = hlbPosition.y;
        var distance = DashingDistance;
        // The entry point is on the bug's own side, at HuangLaoBing's height. Example: a bug at x
        // = 5 with the target at x = 0 gives (DashingDistance, target y).
        if (direction.x < 0)
        {
            return new Vector2(distance, enterY);
        }

        return new Vector2(-distance, enterY);
    }

    public void RotateToPoint(Vector2 point)
    {
        var trans = transform;
        var toPoint = point - (Vector2)trans.position;
        var targetRotation = Quaternion.LookRotation(Vector3.forward, Quaternion.Euler(0f, 0f, 90f) * (Vector3)toPoint);
        // Turns at most 1080° per second of GeneralDeltaTime, so a large turn spreads over several
        // frames.
        var nextRotation = Quaternion.RotateTowards(trans.rotation, targetRotation, 1080 * WbtTree.GeneralDeltaTime);
        Movement.SetRotationManually(nextRotation.eulerAngles.z);
    }

    public bool ShouldIDash()
    {
        return _lostHp >= DashHp;
    }

    public void ResetLostHp()
    {
        _lostHp = 0;
    }
}

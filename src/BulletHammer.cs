/*
 * Makes a bullet orbit its creator's effect socket. On creation it stores the owner, a random
 * phase and a random radius, and subscribes to the owner's two death events, either of which ends
 * the bullet. Each frame it places a target point that swings on a sine around the socket, redraws
 * the radius every half second, and sets a velocity toward the target whose speed is remapped from
 * distance. A missing owner also ends the bullet.
 */
using UnityEngine;
using ALRARO;
using ALRARO.VeldaRia;
using EvroVel.Tool;

public class BulletHammer : MonoBehaviour
{
    [Header("向 target pos 移动的速度 xy:距离 zw:速度")]
    public Vector4 ToTargetPosSpeedRemapValue = new Vector4(0,10,0,10);
    public Transform Root;
    public float RadiusMin = 3;
    public float RadiusMax = 5;
    public float Freq = 0.3f;
    public float Amplitude = 30;
    ActorComponentCreatable _acCreatable;
    ActorComponentMovement _acMovement;
    ActorComponentBase _ownerAcBase;
    ActorComponentHp _ownerAcHp;
    Bullet _bullet;

    float _randomSinOffset;
    float _radius;//当前的半径
    
    const float RadiusInterval = 0.5f;
    float _radiusTimer;

    void Awake()
    {
        _bullet = GetComponent<Bullet>();
        _acCreatable = GetComponent<ActorComponentCreatable>();
        _acCreatable.OnCreateFinish += OnCreateFinish;

        _acMovement = GetComponent<ActorComponentMovement>();
    }

    void OnCreateFinish(Vector2 dir,float speed)
    {
        _ownerAcBase = _acCreatable.Owner;
        _randomSinOffset = Random.Range(-Mathf.PI, Mathf.PI);
        _radiusTimer = RadiusInterval;
        _radius = Random.Range(RadiusMin, RadiusMax);
        _ownerAcHp = _acCreatable.Owner.GetComponent<ActorComponentHp>();
        _ownerAcHp.OnGotDamageDead += OnDead;
        _ownerAcHp.OnRunOffHpDead += OnDead;
    }

    void Update()
    {
        //没有 Owner 就不跟了
        if (!_ownerAcBase)
        {
            _bullet.ForceOver();
            return;
        }

        // The radius is redrawn between RadiusMin and RadiusMax each time the half-second timer
        // runs out.
        if (_radiusTimer <= 0)
        {
            _radiusTimer = RadiusInterval;
            _radius = Random.Range(RadiusMin, RadiusMax);
        }
        else
        {
            _radiusTimer -= WbtTree.GeneralDeltaTime;
        }

        Vector3 tPos = _ownerAcBase.EffectSocket.position;

        Root.position = tPos;

        float deg = Amplitude * Mathf.Sin(_randomSinOffset + 2 * Mathf.PI * Freq * WbtTree.GeneralTimeSinceLoad);

        // The offset is the radius along the downward direction rotated by deg: at deg 0 the
        // target sits one radius below the socket, and with Amplitude 30 it swings up to 30
        // degrees to either side.
        Vector2 offset = (-_radius) * new Vector2(Mathf.Sin(deg * Mathf.Deg2Rad), Mathf.Cos(deg * Mathf.Deg2Rad));

        Vector2 dir = (Vector2)(Root.position + (Vector3)offset) - _acMovement.Position;
        // Per the header, distance x..y maps onto speed z..w; the default (0,10,0,10) gives a
        // speed equal to the distance up to 10, so a target 4 units away is approached at 4.
        float speedRemap = Utility.ClampRemap(dir.magnitude,ToTargetPosSpeedRemapValue.x,ToTargetPosSpeedRemapValue.y,ToTargetPosSpeedRemapValue.z,ToTargetPosSpeedRemapValue.w);
        _acMovement.SetVelocity(dir.normalized * speedRemap);
    }

    void OnDead(HitHurtEventData eventdata)
    {
        _bullet.ForceOver();
    }
}

/*
 * Drives one pooled floating text: Setup chooses a Skin by style, then sets text, colour, size,
 * icon and initial velocity. SetFollow is optional and may attach it to a transform. Update then
 * animates it over its lifetime: it scales up and then down, fades out in the last fifth, and
 * slows to a stop. When the time runs out, Update hands the object back to PopupTextSystem. Setup
 * clears any follow target, so a caller has to call SetFollow after Setup.
 */
using System;
using EvroVel.Tool;
using UnityEngine;
using UnityEngine.Serialization;
using ALRARO;
using ALRARO.VeldaRia;
using TMPro;

public class PopupText : MonoBehaviour
{
    public TextMeshPro Text;
    public SpriteRenderer IconRenderer;

    /// <summary>
    /// These attributes let Unity load values saved under the older field names into the renamed
    /// fields.
    /// </summary>
    [FormerlySerializedAs("LightningDamageForEnemySKin")]
    public Skin LightningDamageForEnemySkin;
    [FormerlySerializedAs("PoisonDamageForEnemySKin")]
    public Skin PoisonDamageForEnemySkin;
    [FormerlySerializedAs("SwordDamageForEnemySKin")]
    public Skin SwordDamageForEnemySkin;
    [FormerlySerializedAs("FootDamageForEnemySKin")]
    public Skin FootDamageForEnemySkin;
    [FormerlySerializedAs("DuziDamageForEnemySKin")]
    public Skin DuziDamageForEnemySkin;
    [FormerlySerializedAs("ForeheadDamageForEnemySKin")]
    public Skin ForeheadDamageForEnemySkin;
    [FormerlySerializedAs("RadishDamageForEnemySKin")]
    public Skin RadishDamageForEnemySkin;
    [FormerlySerializedAs("WeaponDamageForEnemySKin")]
    public Skin WeaponDamageForEnemySkin;

    public Skin DamageForHlbSkin;
    public Skin HealForHlSkin;
    public Skin PickWarningSkin;

    private Vector3 _vel;
    private float _timer;
    /// <summary>
    /// _lifeTime is replaced by every Setup call. The 1 here only covers frames before the first
    /// Setup.
    /// </summary>
    private float _lifeTime = 1;
    /// <summary>
    /// Acc is the rate, in units per second per second, at which the velocity decays toward zero.
    /// </summary>
    public float Acc = 20;
    private Transform _follow;
    
    private Vector3 _followLocalPos;
    private Skin _currentSkin;

    public enum TextStyleEnum
    {
        LightningDamageForEnemy,
        PoisonDamageForEnemy,
        SwordDamageForEnemy,
        FootDamageForEnemy,
        DuziDamageForEnemy,
        ForeheadDamageForEnemy,
        RadishDamageForEnemy,
        WeaponDamageForEnemy,
        DamageForHlb,
        HealForHlb,
        PickWarning,
    }
    
    
    public void Setup(string text, TextStyleEnum style, float lifeTime, Vector2 dir, bool critical)
    {
        // The follow target is reset so that a reused pooled instance does not keep its previous
        // target.
        _follow = null;

        float fontSize;
        #region 根据 style 设置字段
        
        Skin foundSkin;

        switch (style)
        {
            case TextStyleEnum.LightningDamageForEnemy:
                foundSkin = LightningDamageForEnemySkin;
                break;
            case TextStyleEnum.PoisonDamageForEnemy:
                foundSkin = PoisonDamageForEnemySkin;
                break;
            case TextStyleEnum.SwordDamageForEnemy:
                foundSkin = SwordDamageForEnemySkin;
                break;
            case TextStyleEnum.FootDamageForEnemy:
                foundSkin = FootDamageForEnemySkin;
                break;
            case TextStyleEnum.DuziDamageForEnemy:
                foundSkin = DuziDamageForEnemySkin;
                break;
            case TextStyleEnum.ForeheadDamageForEnemy:
                foundSkin = ForeheadDamageForEnemySkin;
                break;
            case TextStyleEnum.RadishDamageForEnemy:
                foundSkin = RadishDamageForEnemySkin;
                break;
            case TextStyleEnum.WeaponDamageForEnemy:
                foundSkin = WeaponDamageForEnemySkin;
                break;
            case TextStyleEnum.DamageForHlb:
                foundSkin = DamageForHlbSkin;
                break;
            case TextStyleEnum.HealForHlb:
                foundSkin = HealForHlSkin;
                break;
            case TextStyleEnum.PickWarning:
                foundSkin = PickWarningSkin;
                break;
            default:
                // Any value outside the enum throws instead of leaving the text without a skin.
                throw new ArgumentOutOfRangeException();
        }

        _currentSkin = foundSkin;

        fontSize = _currentSkin.FontSize;
        
        #endregion
        
        if (critical)
        {
            // A critical hit adds a "!" at 120% of the current size and makes the base font 1.5
            // times larger. With a skin FontSize of 5 this gives 7.5.
            text += "<size=120%>!";
            fontSize *= 1.5f;
        }
        
        Text.color = _currentSkin.Color;

        Text.fontSize = fontSize;

        Text.SetText(text, true);

        _timer = 0;

        // The alpha is reset to the skin colour's alpha, because a reused instance may still be
        // faded from its last run.
        Text.alpha = Text.color.a;

        // The icon is reset to fully opaque, for the same reason as the text.
        IconRenderer.color = Color.white;

        _lifeTime = lifeTime;

        // The starting velocity is the skin's Speed along dir. Create passes a normalised dir, so
        // with Speed 5 the text starts moving at 5 units per second.
        _vel = _currentSkin.Speed * dir;

        if (_currentSkin.Data)
        {
            IconRenderer.gameObject.SetActive(true);
            IconRenderer.sprite = _currentSkin.Data.PopupTextIcon;
        }
        else
        {
            IconRenderer.gameObject.SetActive(false);
        }
    }

    public void SetFollow(Transform t)
    {
        _follow = t;
        if (_follow)
        {
            // This stores the followed position minus this object's position. Update then adds
            // that stored value, along with the drift since, to the followed position every frame.
            _followLocalPos = _follow.position - transform.position;
        }
    }

    private void Update()
    {
        float deltaTime = WbtTree.MomentDeltaTime;
        _timer += deltaTime;

        if (_timer >= _lifeTime)
        {
            // Returning to the pool deactivates the object. The return that follows skips all
            // animation on this last frame.
            PopupTextSystem.Instance.Return(this);
            return;
        }

        {
            // Fading starts at 80% of the lifetime. With the default 0.9 s from PopupTextSystem
            // that is at 0.72 s, leaving 0.18 s to fade.
            var alphaPoint = _lifeTime * 0.8f;
            if (_timer > alphaPoint)
            {
                var cur = _lifeTime - _timer;
                var endTime = (_lifeTime - alphaPoint);
                
                // The remaining time runs from the fade window's length down to 0, and it is
                // passed as mapping onto the skin alpha down to 0.
                Text.alpha = EvroVel.Tool.Utility.Remap(cur, endTime, 0, _currentSkin.Color.a, 0);
                // The icon copies the text's alpha so that both fade together.
                IconRenderer.color = new Color(1,1,1,Text.alpha);
            }
        }
        
        {
            var scalePoint = _lifeTime * 0.2f;
            if (_timer < scalePoint)
            {
                // During the first 20% of the lifetime the scale grows from 1 to 1.25. After that
                // it shrinks from 1.25 to 0.75 by the end.
                var scale = EvroVel.Tool.Utility.Remap(_timer, 0, scalePoint, 1, 1.25f);
                transform.localScale = Vector3.one * scale;
            }
            else
            {
                var scale = EvroVel.Tool.Utility.Remap(_timer, scalePoint, _lifeTime, 1.25f, 0.75f);
                transform.localScale = Vector3.one * scale;
            }
        }

        // The speed falls linearly. Speed 5 with Acc 20 reaches zero after 0.25 s.
        _vel = Vector2.MoveTowards(_vel, Vector2.zero, Acc * deltaTime);
        
        if (_follow)
        {
            // While following, the drift builds up in the stored value, so the text moves with the
            // target and still drifts away from it.
            _followLocalPos += _vel * deltaTime;
            transform.position = _follow.position + _followLocalPos;
            return;
        }
        
        transform.position += _vel * deltaTime;
    }
    
    /// <summary>
    /// Holds the per-style look: an optional icon source, the text colour with its alpha, the
    /// initial speed and the base font size.
    /// </summary>
    [System.Serializable]
    public class Skin
    {
        public ALRARO.VeldaRia.StaticDataAttribute Data;
        public Color Color = Color.yellow;
        public float Speed = 5;
        public float FontSize = 5;
    }

}

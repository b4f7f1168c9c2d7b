/*
 * Displays the player's GP meter from BattleLogic's HuangLaoBing. Every frame Update recomputes
 * the fill ratio and drives the fill image, percent text, lock marker and full-meter pulse. The
 * GP-changed event adds a quick scale bump, and when a gain reaches max it also plays a burst
 * effect with a sound. The key label is read in Awake and again on each pause event, and both
 * listeners are removed on destroy. Fill shows or hides the meter's parts depending on whether a
 * sprite is given.
 */
using EvroVel.Tool;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ALRARO;
using ALRARO.VeldaRia;

namespace _VeldaRia.Scripts
{
    public class UiGpBar : MonoBehaviour
    {
        public GameObject YellowFire;
        public ParticleSystem BurstPs;

        public Color NormalColor;
        public Color FullColor;
        
        [Range(0,1)]
        public float FillValue;
        public Image FillImage;

        public Image Icon;

        private HuangLaoBing _hlb;
        private Tweener _tween;

        public InputActionReference InputAction;

        public TextMeshProUGUI KeyText;
        public TextMeshProUGUI PercentText;
        public CanvasGroup KeyCg;
        public GameObject LockGo;

        private void Awake()
        {
            // BattleLogic and its HuangLaoBing must already exist here; every later Update and GP
            // change reads this reference.
            _hlb = BattleLogic.Instance.HuangLaoBing;
            EventChannelBus.Lib.OnHlbGpChanged.AddListener(OnGpChanged);
            EventChannelBus.Lib.OnPause.AddListener(OnPause);
            RefreshKey();
        }

        private void OnDestroy()
        {
            EventChannelBus.Lib.OnHlbGpChanged.RemoveListener(OnGpChanged);
            EventChannelBus.Lib.OnPause.RemoveListener(OnPause);
        }

        private void OnPause(EventChannelSO obj)
        {
            RefreshKey();
        }

        private void RefreshKey()
        {
            InputAction    action = InputAction.action;
            string      actionName = HyInputManager.Instance.GetActionName(action);

            KeyText.text = actionName;
        }

        private void OnGpChanged(EventChannelSO eventChannelSO)
        {
            // Killing the running tween before starting a new one stops overlapping GP changes
            // from fighting over the scale.
            if (_tween != null && _tween.IsActive())
            {
                _tween.Kill();
            }
            
            // Each change pops the bar to 1.1 and eases it back to 1 over 0.3 s.
            transform.localScale = Vector3.one * 1.1f;
            _tween = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, transform, Vector3.one, 0.3f).SetEase(Ease.InCubic);

            // The burst fires only when the change is a gain and GP is now at max, so a loss never
            // triggers it.
            if (eventChannelSO.GetFirstParaValue<int>() > 0 && _hlb.CurrentGp == _hlb.MaxGp)
            {
                BurstPs.Play();

                // A copy of the icon grows to five times its size while fading out over 1.5 s, and
                // is destroyed when the scale tween ends.
                var burstIcon = Instantiate(Icon, Icon.transform.parent);
                var tween = WbtDOTween.DOScale(WbtTree.ScaleType.Moment, burstIcon.transform, Vector3.one * 5, 1.5f).SetEase(Ease.OutCubic);
                tween.OnComplete(() =>
                {
                    Destroy(burstIcon.gameObject);
                });
                WbtDOTween.DOFade(WbtTree.ScaleType.Moment, burstIcon, 0, 1.5f);
                

                HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_ULTREADY);
            }
        }

        private void Update()
        {
            // Ratio of current to max GP. For example, 30 of 120 gives 0.25, a fillAmount of 0.75
            // and the text 25%.
            FillValue = (float)_hlb.CurrentGp / _hlb.MaxGp;
            // The image fills the complement of the ratio, so it shrinks as GP rises.
            FillImage.fillAmount = 1 - FillValue;
            if (FillValue >= 1)
            {
                Utility.SetActive(YellowFire, true);
                FillImage.color = FullColor;
                // While full, the bar's scale pulses by up to 2% either way.
                transform.localScale = Vector3.one * (1 + Mathf.Cos(WbtTree.GeneralTimeSinceLoad * 20) * 0.02f);
            }
            else
            {
                Utility.SetActive(YellowFire, false);
                // After dropping below full, the colour eases from FullColor back to NormalColor
                // at 3 units per second of scaled time.
                FillImage.color = Vector4.MoveTowards(FillImage.color, NormalColor, WbtTree.GeneralDeltaTime * 3);
                transform.localScale = Vector3.one;
            }

            // Flooring means a ratio of 0.999 reads 99%, not 100%.
            int showPercent = Mathf.FloorToInt(FillValue * 100f);
            PercentText.text = showPercent + "%";

            Utility.SetActive(LockGo, _hlb.StopAddGp);
        }

        public void Fill(Sprite iconSprite)
        {
            // A Sprite converts to bool as non-null. A null sprite hides the icon, fill and
            // percent text and makes the key label transparent.
            Icon.gameObject.SetActive(iconSprite);
            FillImage.gameObject.SetActive(iconSprite);
            Icon.sprite = iconSprite;
            PercentText.gameObject.SetActive(iconSprite);

            KeyCg.alpha = iconSprite ? 1 : 0;
        }
    }
}

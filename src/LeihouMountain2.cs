/*
 * Plays rain sound and listens for the mountain lightning event while enabled. Each lightning
 * strike plays thunder and sets the rain tint to HighLightColor, and Update moves the tint back
 * toward NormalColor.
 */
using UnityEngine;
using ALRARO;

public class LeihouMountain2 : MonoBehaviour
{
    public ParticleSystemRenderer RainPsr;
    public Color NormalColor = new Color(1, 1, 1, 0.4f);
    public Color HighLightColor = new Color(1, 1, 0, 1);

    private Material _mat;

    private Color _rainColor;

    private void Awake()
    {
        _mat = RainPsr.material;
    }

    private void OnEnable()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_RAIN, gameObject);
        EventChannelBus.Lib.OnMountain2Lightning.AddListener(OnMountain2Lightning);
    }

    private void OnDisable()
    {
        HyAudio.PostEvent(AK.EVENTS.STOP_RAIN, gameObject);
        EventChannelBus.Lib.OnMountain2Lightning.RemoveListener(OnMountain2Lightning);
    }

    private void OnMountain2Lightning(EventChannelSO obj)
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_THUNDER, gameObject);
        _rainColor = HighLightColor;
    }

    private void Update()
    {
        // Moves 0.25 per second along the straight line in RGBA space. From the default highlight
        // back to normal the distance is about 1.17, so the fade takes roughly 4.7 seconds.
        _rainColor = Vector4.MoveTowards(_rainColor, NormalColor, 0.25f * WbtTree.GeneralDeltaTime);
        _mat.SetColor("_TintColor", _rainColor);
    }
}

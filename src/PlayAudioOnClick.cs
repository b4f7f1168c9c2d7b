/*
 * When the object is clicked, posts its Wwise event globally, unless a Selectable on the same
 * object is present and set non-interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayAudioOnClick : MonoBehaviour, IPointerClickHandler
{
    public AK.Wwise.Event AudioEvent;
    private  Selectable _selectable;

    private void Awake()
    {
        _selectable = GetComponent<Selectable>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (_selectable && !_selectable.interactable)
        {
            return;
        }
        HyAudio.PostEventGlobal(AudioEvent);
    }
}

/*
 * Shows or hides its own GameObject, playing a UI sound on show.
 */
using UnityEngine;

public class OptionsTab : MonoBehaviour
{
    public void Show(bool show)
    {
        if (show)
        {
            HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        }
        gameObject.SetActive(show);
    }
}

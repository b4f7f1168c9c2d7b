/*
 * Shows either the Chinese-only or the general content object on each enable, chosen by whether
 * the current language is zh-CN, and forwards two button actions to helper calls.
 */
using UnityEngine;


public class AboutContent : MonoBehaviour
{
    public GameObject CnPart;
    public GameObject NonCnPart;

    private void OnEnable()
    {
        bool isZhCn = LocalizationManager.Instance.CurrentLanguageIs("zh-CN");
        CnPart.SetActive(isZhCn);
        NonCnPart.SetActive(!isZhCn);
    }

    public void Youtube()
    {
        HySteamHelper.OpenYoutube();
    }

    public void Discord()
    {
        HySteamHelper.OpenDiscord();
    }
}

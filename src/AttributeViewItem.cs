/*
 * One attribute row: SetContent localizes the title key, hides the icon when the sprite is null
 * and sets the value text, while Cg exposes the row's CanvasGroup for dimming.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AttributeViewItem : MonoBehaviour
{
    public TextMeshProUGUI Title;
    public TextMeshProUGUI Num;
    public Image Image;

    private CanvasGroup _cg;
    public CanvasGroup Cg => _cg;

    private void Awake()
    {
        _cg = GetComponent<CanvasGroup>();
    }

    public void SetContent(string titleKey, Sprite sprite, string num)
    {
        LocalizationManager.Apply(Title, titleKey);
        Image.gameObject.SetActive(sprite != null);
        Image.sprite = sprite;
        Num.text = num;
    }
}

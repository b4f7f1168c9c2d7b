/*
 * A software reticle that follows the mouse in the UI camera's world space. Its sprite index,
 * foreground alpha and background darkness are stored as percentages in PlayerPrefs. Awake loads
 * and applies them. LateUpdate re-colors the images, pulses the scale while the left button is
 * held and shows the secondary skill's cooldown as the fill. It also sets OS cursor confinement.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class HyCursor : MonoBehaviour
{
    public int CursorIndex { get; set; }
    public int CursorAlpha { get; set; }
    public int CursorBlack { get; set; }
    
    public Transform Root;
    public Image     ImageOutline;
    public Image     ImageBg;
    public Image     ImageFill;
    public Color     FgColor;
    public Color     BgColor;
    
    public Sprite[]  ReticleSprites;
    
    public static HyCursor Instance { get; private set; }
    
    private void Awake()
    {
        Instance = this;
        
        Load();
        Apply();
    }
    private void Load()
    {
        CursorIndex = PlayerPrefs.GetInt("CursorIndex", 0);
        // The defaults of 80 and 20 percent become alphas of 0.8 and 0.2.
        CursorAlpha = PlayerPrefs.GetInt("CursorAlpha", 80);
        CursorBlack = PlayerPrefs.GetInt("CursorBlack", 20);
    }

    private void Save()
    {
        PlayerPrefs.SetInt("CursorIndex", CursorIndex);
        PlayerPrefs.SetInt("CursorAlpha", CursorAlpha);
        PlayerPrefs.SetInt("CursorBlack", CursorBlack);
    }

    private void Apply()
    {
        ChangeReticleSprite(CursorIndex);
        // The float cast avoids integer division, which would turn 80/100 into 0; instead, 80
        // becomes 0.8.
        FgColor          = new Color(1, 1, 1, (float)CursorAlpha / 100);
        BgColor          = new Color(0, 0, 0, (float)CursorBlack / 100);
    }

    public void SetCursorConfine(bool confine)
    {
        // The cursor is always left free in the editor.
        if (Application.isEditor)
        {
            Cursor.lockState = CursorLockMode.None;
        }
        else
        {
            Cursor.lockState = confine ? CursorLockMode.Confined : CursorLockMode.None;
        }
    }

    public void ApplyAndSave()
    {
        Apply();
        Save();
    }

    /// <summary>
    /// Only resets the fields; ApplyAndSave is needed to show and store them.
    /// </summary>
    public void ResetAll()
    {
        CursorIndex         = 0;
        CursorAlpha         = 80;
        CursorBlack         = 20;
    }
    
    public void LateUpdate()
    {
        ApplyColor();
        if (HyInputManager.GetMouseLeftButtonStay())
        {
            // While the button is held, the scale is set to 1.5 and then lerped 10% toward 1 in
            // the same frame, giving 1.45. After release it shrinks by 10% of the gap each frame.
            Root.localScale = Vector3.one * 1.5f;
        }
        Root.localScale = Vector3.Lerp(Root.localScale, Vector3.one, 0.1f);

        var cd = BattleLogic.Instance.HuangLaoBing.HandleSkill.GetSkill(HlbHandleSkill.SkillSlot.Secondary);
        // The fill shows the secondary skill's cooldown as a 0..1 value.
        var a = cd.GetNormalizedCdTimer01();

        ImageFill.fillAmount = a;

        var v = (Vector3)Mouse.current.position.ReadValue();
        // The Vector2 cast leaves z at 0 before the conversion.
        var v2 = CameraManager.Instance.UiCam.ScreenToWorldPoint(v);
        transform.position = v2;
    }
    
    public void ChangeReticleSprite(int index)
    {
        // The index must lie within ReticleSprites; an index out of range throws.
        ImageOutline.sprite = ReticleSprites[index];
    }
    public void ApplyColor()
    {
        ImageOutline.color = FgColor;
        ImageFill.color = FgColor;
        ImageBg.color      = BgColor;
    }
}

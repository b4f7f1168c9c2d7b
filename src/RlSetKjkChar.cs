/*
 * Picks one random character for LocalizationManager.KjkChar: from CharsForCN when the language is
 * zh-CN or zh-TW, otherwise from CharsForNonCN.
 */
using UnityEngine;

public class RlSetKjkChar : MonoBehaviour
{
    public char[] CharsForCN;
    public char[] CharsForNonCN;
    
    public void Execute()
    {
        char[] source;
        if (LocalizationManager.Instance.CurrentLanguageIs("zh-CN") || 
            LocalizationManager.Instance.CurrentLanguageIs("zh-TW"))
        {
            source = CharsForCN;
        }
        else
        {
            source = CharsForNonCN;
        }
        LocalizationManager.KjkChar = RandomUtil.RandomPick(source);
    }
}

/*
 * Makes star images twinkle one at a time. On enable, every star is dimmed to MinAlpha and the
 * list is shuffled into a queue. About three times a second, the first star is taken off the
 * queue, faded to full, held for half a second, faded back down and put at the end of the queue.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TitlePanelStarsBlink : MonoBehaviour
{
    public float MinAlpha = 0.25f;
    public List<Image> All;
    
    private List<Image> _runtimeList;

    private void OnEnable()
    {
        _runtimeList = new List<Image>();
        _runtimeList.AddRange(All);
        _runtimeList.Shuffle();

        foreach (Image img in _runtimeList)
        {
            img.color = new Color(1f, 1f, 1f, MinAlpha);
        }
        
        // Each tick starts a 2.5-second cycle, so about 7 or 8 stars are lit at once. A star in
        // mid-cycle is out of the list and cannot be picked twice.
        InvokeRepeating(nameof(Do), 0, 0.334f);
    }

    private void OnDisable()
    {
        CancelInvoke(nameof(Do));
    }

    private void Do()
    {
        StartCoroutine(Do_Co());
    }

    private IEnumerator Do_Co()
    {
        // Once every star is in mid-cycle, further ticks do nothing until one is returned.
        if (_runtimeList.Count == 0) yield break;

        Image img = _runtimeList[0];
        _runtimeList.RemoveAt(0);

        Tween t = img.DOFade(1, 1f);
        yield return t.WaitForCompletion();
        
        yield return new WaitForSeconds(0.5f);
        
        t = img.DOFade(MinAlpha, 1f);
        yield return t.WaitForCompletion();
        
        _runtimeList.Add(img);
    }
}

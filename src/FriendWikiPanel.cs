/*
 * Implements the panel hooks: RefreshContent calls Init and BeforeShowPanel calls Refresh on each
 * master-detail controller and then on each tab red dot.
 */
using UnityEngine;

public class FriendWikiPanel : MonoBehaviour,IHyPanel
{
    public MasterDetailController[] BeforeShowRefresh;
    public WikiRedDot[] TabRedDots;
    
    public void RefreshContent()
    {
        foreach (var masterDetailController in BeforeShowRefresh)
        {
            masterDetailController.Init();
        }
        
        foreach (var redDot in TabRedDots)
        {
            redDot.Init();
        }
    }

    public void BeforeShowPanel()
    {
        foreach (var masterDetailController in BeforeShowRefresh)
        {
            masterDetailController.Refresh();
        }

        foreach (var redDot in TabRedDots)
        {
            redDot.Refresh();
        }
    }
}

/*
 * Connects a master view and a detail view found on two root objects. The master reports
 * selections here, and each selection is stored and passed on to the detail view.
 */
using UnityEngine;

/// <summary>
/// 主详端挂在root上的控制脚本
/// 作用：给主详信息显示界面提供一个统一的初始化接口
/// 记录当前选中，把逻辑层代码与主细端ui隔开
/// </summary>
public class MasterDetailController : MonoBehaviour
{
    // Master根节点
    public GameObject MasterRoot;

    // Master控制器
    private IMasterView _masterView;

    // Detail根节点
    public GameObject DetailRoot;

    // Detail控制器
    private IDetailView _detailView;

    /// <summary>
    /// 当前选中Master对象
    /// </summary>
    public GameObject CurrentMaster { get; private set; }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        if (MasterRoot) _masterView = MasterRoot.GetComponent<IMasterView>();
        if (DetailRoot) _detailView = DetailRoot.GetComponent<IDetailView>();
        if (_masterView == null)
        {
            // Without a master view, the detail view is initialized with no entry and the master
            // setup is skipped.
            _detailView.Init(null);
            return;
        }

        _masterView.Init(this);
    }

    /// <summary>
    /// 刷新两边
    /// </summary>
    public void Refresh()
    {
        _masterView?.Refresh();
        _detailView?.Refresh();
    }

    /// <summary>
    /// Master通知Detail当前面板所选择的Master对象
    /// </summary>
    /// <param name="entry"></param>
    public void NotifyMasterChange(GameObject entry)
    {
        CurrentMaster = entry;
        // The detail view is reinitialized for the new entry before it refreshes, so it always
        // shows the latest selection.
        _detailView?.Init(entry);
        _detailView?.Refresh();
    }
}

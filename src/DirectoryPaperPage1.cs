/*
 * Second directory page with a normal and a pro difficulty node, only one shown at a time, plus a
 * heat progress bar refreshed every frame. Node clicks go to DirectoryPaper and then set
 * HeatSystem running.
 */
using _VeldaRia.Scripts;
using EvroVel.Tool;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class DirectoryPaperPage1 : MonoBehaviour
{
    public DirectoryPaper DirectoryPaper;

    public DirectoryNodeController NodeNormal;
    public DirectoryNodeController NodePro;

    public Slider Slider;
    public TextMeshProUGUI ProgressText;

    public void Setup()
    {
        this.NodeNormal.SetState(DirectoryNodeController.StateEnum.Active);
        // Passing the current local position keeps each node where it was placed in the scene.
        this.NodeNormal.Setup(RunManager.Instance.DifficultyRun, this.NodeNormal.transform.localPosition);
        this.NodeNormal.OnClick += OnClick;
        this.NodePro.SetState(DirectoryNodeController.StateEnum.Active);
        this.NodePro.Setup(RunManager.Instance.DifficultyProRun, this.NodePro.transform.localPosition);
        this.NodePro.OnClick += OnClick;
    }

    private void Update()
    {
        int proLevel = HeatSystem.Instance.GetProBossLevel();
        bool pro = proLevel > 0;
        Utility.SetActive(this.NodeNormal.gameObject, !pro);
        Utility.SetActive(this.NodePro.gameObject, pro);

        int max = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.HeatMax);
        // Progress is the heat used so far: with max 100 and 30 remaining, the slider reads 0.7
        // and the text shows "70/100".
        int tempCurrentBeHeat = max - HeatSystem.Instance.GetRemainHeat();
        this.Slider.value = 1f * tempCurrentBeHeat / max;
        this.ProgressText.text = $"{tempCurrentBeHeat}/{max}";
    }

    private void OnClick(DirectoryNodeController controller)
    {
        this.DirectoryPaper.ClickNode(controller);
        // Set after the forward whether or not DirectoryPaper ignored the click.
        HeatSystem.Instance.Running = true;
    }
}

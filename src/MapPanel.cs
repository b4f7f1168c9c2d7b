/*
 * Map panel that turns on its LevelPaper at Start and rebuilds the level content when
 * RefreshContent is called; the main camera is cached in Awake.
 */
using DG.Tweening;
using Panda;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MapPanel : MonoBehaviour, IHyPanel
{
    public LevelPaper LevelPaper;

    private Camera _camera;

    public void Awake()
    {
        _camera = CameraManager.Instance.MainCam;
    }

    private void Start()
    {
        LevelPaper.gameObject.SetActive(true);
    }

    public void RefreshContent()
    {
        LevelPaper.SetupLevelContent();
    }

    public void BeforeShowPanel()
    {

    }
}

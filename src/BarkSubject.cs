/*
 * Registers a named speaker with BarkSystem and keeps its speech bubble, detached from this
 * hierarchy in Awake, following StartLocation each frame at the offset measured in Awake. Because
 * the bubble is no longer a child, OnDestroy destroys it as well as unregistering.
 */
using UnityEngine;

public class BarkSubject : MonoBehaviour
{
    [Header("Config")]
    public string SubjectName;

    [Header("Components")]
    public BubbleController Bubble;
    public Transform StartLocation;

    private Vector3 _offset;

    private void Awake()
    {
        Bubble.transform.SetParent(null);
        _offset = transform.position - StartLocation.position;
    }

    private void Start()
    {
        BarkSystem.Instance.AddActor(this);
    }

    private void OnDestroy()
    {
        if (BarkSystem.Instance)
        {
            BarkSystem.Instance.RemoveActor(this);
        }
        if (Bubble)
        {
            Destroy(Bubble.gameObject);
        }
    }

    private void Update()
    {
        var subjectPos = StartLocation.position;
        Bubble.SetPosition(subjectPos, subjectPos + _offset);
    }

    public void AddText(string textKey, params object[] para)
    {
        Bubble.AddText(StartLocation.position, textKey, para);
    }
}

/*
 * Singleton registry that routes bark text to speakers by SubjectName. A later registration under
 * the same name replaces the earlier one, and Bark throws KeyNotFoundException for an unregistered
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarkSystem : MonoBehaviour
{
    public static BarkSystem Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private readonly Dictionary<string, BarkSubject> _actorByName = new();
    public void Bark(string actorName, string textKey, params object[] para)
    {
        _actorByName[actorName].AddText(textKey, para);
    }

    public void AddActor(BarkSubject subject)
    {
        _actorByName[subject.SubjectName] = subject;
    }

    public void RemoveActor(BarkSubject subject)
    {
        _actorByName.Remove(subject.SubjectName);
    }
}

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A value that foods and events raise and lower; at or above the threshold the hero has diarrhea.
/// </summary>
public class DiarrheaSystem : MonoBehaviour
{
    public static DiarrheaSystem Instance { get; private set; }

    public int Threshold = 100;

    /// <summary>
    /// Raised when the value reaches the threshold from below.
    /// </summary>
    public UnityEvent OnStartDiarrhea;

    public int CurrentDiarrheaValue { get; private set; }

    public bool IsDiarrheaing => CurrentDiarrheaValue >= Threshold;

    private void Awake()
    {
        Instance = this;
    }

    public void ChangeDiarrheaValue(int delta)
    {
        bool before = IsDiarrheaing;
        CurrentDiarrheaValue = Mathf.Max(0, CurrentDiarrheaValue + delta);
        if (!before && IsDiarrheaing)
        {
            OnStartDiarrhea.Invoke();
        }
    }
}

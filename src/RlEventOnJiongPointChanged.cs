/*
 * While enabled, raises Next when the jiong points change and exposes the current hate value.
 */
using UnityEngine;
using UnityEngine.Events;
using ALRARO.VeldaRia;

public class RlEventOnJiongPointChanged : MonoBehaviour
{
    public UnityEvent Next;
    private JiongSystem _jiongSystem;
    public int CurrentHate => _jiongSystem.CurrentHate;

    private void Awake()
    {
        // Cached in Awake, which runs before OnEnable subscribes.
        _jiongSystem = JiongSystem.Instance;
    }

    private void OnEnable()
    {
        _jiongSystem.OnJiongPointChanged += HandleJiongPointChanged;
    }

    private void OnDisable()
    {
        _jiongSystem.OnJiongPointChanged -= HandleJiongPointChanged;
    }

    /// <summary>
    /// The changed value passed in is ignored; listeners read CurrentHate instead.
    /// </summary>
    private void HandleJiongPointChanged(int a)
    {
        Next.Invoke();
    }
}

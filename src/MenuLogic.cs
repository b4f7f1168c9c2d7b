/*
 * On the first Space press, fades the start prompt and loads the 3Play scene half a second later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class MenuLogic : MonoBehaviour
{
    public MenuUI UI;
    private bool _waitForTransition;
    private void Start()
    {
    }

    private void Update()
    {
        if (_waitForTransition) return;

        if (HyInputManager.GetKeyboardWasPressedThisFrame(Key.Space))
        {
            // Set before the coroutine starts, so further presses during the wait are ignored.
            _waitForTransition = true;

            UI.ToSpaceTextFadeOut(0.3f);
            StartCoroutine(DelayTransition());
        }
    }

    private IEnumerator DelayTransition()
    {
        yield return new WaitForSeconds(0.5f);
        SceneManager.LoadScene("3Play");
    }
}

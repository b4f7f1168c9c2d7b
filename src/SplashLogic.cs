/*
 * Loads the scene named 3Play as soon as this object starts.
 */
using UnityEngine;

public class SplashLogic : MonoBehaviour
{
    private void Start()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("3Play");
    }
}

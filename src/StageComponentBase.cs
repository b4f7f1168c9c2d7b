/*
 * In Awake, caches the first socket manager and parallax scroller found on this object or its
 * children, for other code to read.
 */
using ALRARO.VeldaRia;
using UnityEngine;

public class StageComponentBase : MonoBehaviour
{
    public StageSocketManager SocketManager { get; private set; }
    public ParallaxScrolling ParallaxScrolling { get; private set; }
    
    private void Awake()
    {
        SocketManager = GetComponentInChildren<StageSocketManager>();
        ParallaxScrolling = GetComponentInChildren<ParallaxScrolling>();
    }
}

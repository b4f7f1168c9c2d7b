/*
 * Draws a three-point line from the left end through the middle point to the right end. Positions
 * are refreshed in LateUpdate, also in edit mode, so the line follows endpoints moved earlier in
 * the frame.
 */
using UnityEngine;
using ALRARO.VeldaRia;

[ExecuteAlways]
public class BowString : MonoBehaviour
{
    public Transform EndPointL;
    public Transform EndPointR;
    public Transform MidPoint;
    
    LineRenderer _lingRenderer;

    void Awake()
    {
        _lingRenderer = GetComponent<LineRenderer>();
    }

    void LateUpdate()
    {
        _lingRenderer.SetPosition(0,EndPointL.position);
        _lingRenderer.SetPosition(1,MidPoint.position);
        _lingRenderer.SetPosition(2,EndPointR.position);
    }
}

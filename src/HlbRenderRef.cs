/*
 * Holds the four sprite renderers of a HuangLaoBing body: hat, head, body and scarf.
 */
using UnityEngine;

public class HlbRenderRef : MonoBehaviour
{
    public SpriteRenderer HatRenderer;
    public SpriteRenderer HeadRenderer;
    public SpriteRenderer BodyRenderer;
    public SpriteRenderer ScarfRenderer;
}

/*
 * On each enable, gives the attached SpriteRenderer a random sprite from AllSprite and, per flag,
 * randomly flips it on either axis and turns the object to a whole-degree Z angle. Awake caches
 * the renderer, so it must run before OnEnable uses it.
 */
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
    public bool RandomRotation = true;

    public bool RandomFlipX = true;

    public bool RandomFlipY = true;
    public Sprite[] AllSprite;
    private SpriteRenderer _spriteRenderer;

    private void Awake()
    {
        _spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        // An empty or null AllSprite logs a warning and leaves the renderer with no sprite.
        _spriteRenderer.sprite = RandomUtil.RandomPick(AllSprite);
        if (RandomFlipX)
        {
            _spriteRenderer.flipX = Random.value > 0.5f;
        }
        if (RandomFlipY)
        {
            _spriteRenderer.flipY = Random.value > 0.5f;
        }
        if (RandomRotation)
        {
            // The int overload of Random.Range excludes 360, so the angle is 0 to 359 degrees.
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
        }
    }

    private void TestInEditor()
    {
        Awake();
        OnEnable();
    }
}

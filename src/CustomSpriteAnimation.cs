using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flip-book animation: cycles img through sprites, one every frameTime seconds, looping until
/// StopAnimating.
/// </summary>
public class CustomSpriteAnimation : MonoBehaviour
{
    [Header("Objects")]
    public Image img;
    public Sprite[] sprites = new Sprite[0];

    [Header("Variables")]
    public float frameTime = 0.05f;
    public bool animating;
    float timer;

    /// <summary>
    /// Starts from the first sprite after delay seconds.
    /// </summary>
    public void Animate(float delay)
    {
        animating = true;
        timer = -delay;
    }

    public void StopAnimating()
    {
        animating = false;
    }

    void Update()
    {
        if (!animating || sprites.Length == 0) return;
        timer += Time.deltaTime;
        if (timer < 0f) return;
        img.sprite = sprites[Mathf.FloorToInt(timer / frameTime) % sprites.Length];
    }
}

/*
 * Cycles an Image through the sprites array, switching every deltaBetweenSprite seconds of game
 * time.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SpriteAnimation : MonoBehaviour
{
    public float deltaBetweenSprite = .3f;
    /// <summary>
    /// Starting at -1 makes the first Update switch immediately.
    /// </summary>
    float mLastUpdate = -1;
    int index = 0;

    public Sprite[] sprites;

    Image img;

    void Awake()
    {
        img = GetComponent<Image>();
    }

    void Update()
    {
        if (Time.time - mLastUpdate > deltaBetweenSprite)
        {
            img.sprite = sprites[index];
            index++;
            if (index >= sprites.Length)
                index = 0;

            mLastUpdate = Time.time;
        }
    }
}

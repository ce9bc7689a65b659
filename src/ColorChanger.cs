/*
 * Gives the sprite a random color from a fixed palette when the object wakes.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    Color[] colors = {
        Color.blue,
        Color.cyan,
        Color.gray,
        Color.green,
        Color.magenta,
        Color.red,
        Color.white,
        Color.black,
        Color.yellow
    };

    void Awake() {
        spriteRenderer = this.GetComponent<SpriteRenderer>();
        // The integer Range returns 0 through Length; e.g. 9 becomes 8.99999 and truncates to 8,
        // which keeps the index in bounds.
        spriteRenderer.color = colors[(int)(Random.Range(0, colors.Length + 1) - 0.00001f)];
    }
}

/*
 * Places a cloud once at a random point between the two limits, with a random tint, transparency
 * and spin.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
    public Vector2 upperRightLimit = Vector2.one;
    public Vector2 lowerLeftLimit = Vector2.one;

    // Start is called before the first frame update
    void Start()
    {
        transform.position = new Vector2(Random.Range(lowerLeftLimit.x, upperRightLimit.x), Random.Range(lowerLeftLimit.y, upperRightLimit.y));
        float rand = Random.value;
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        // Each colour channel is 0.67 or 1 depending on whether one decimal digit run of rand is
        // even or odd. For rand 0.372 the runs are 3, 37 and 372, which gives red 1, green 1 and
        // blue 0.67.
        sr.color = new Color(
            0.67f + 0.33f * (Mathf.FloorToInt(rand * 10f) % 2 == 0 ? 0 : 1), 
            0.67f + 0.33f * (Mathf.FloorToInt(rand * 100f) % 2 == 0 ? 0 : 1), 
            0.67f + 0.33f * (Mathf.FloorToInt(rand * 1000f) % 2 == 0 ? 0 : 1),
            Random.Range(0.5f,0.7f)
        );
        transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(0f, 360f));
    }
}

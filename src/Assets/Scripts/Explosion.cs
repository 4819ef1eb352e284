/*
 * Grows a sprite from nothing to radius over duration while fading it, then removes it. Along the
 * way it hits each enemy whose collider enters it.
 */
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public float damage = 100f;
    public float radius = 2f;
    public float duration = 0.5f;

    //local
    private float startTime;
    private SpriteRenderer _sr;

    // Start is called before the first frame update
    void Start()
    {
        startTime = Time.time;
        transform.localScale = Vector3.zero;

        _sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        //evolve
        float currentTime = (Time.time - startTime) / duration;
        if (currentTime > 1)
        {
            Destroy(gameObject);
        }
        transform.localScale = Mathf.Lerp(0f, radius, currentTime) * Vector3.one;
        // Alpha is exp(-4·t to the fourth): 1 at the start, about 0.78 halfway and about 0.02 at
        // the end, so the sprite stays solid and fades late.
        _sr.color = new Color(_sr.color.r, _sr.color.g, _sr.color.b, Mathf.Exp(-currentTime * currentTime * currentTime * currentTime * 4f));
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        //damage
        if(other.gameObject.tag == "Enemy")
        {
            other.GetComponent<Character>().Hit(damage);
        }
    }
}

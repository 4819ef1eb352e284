/*
 * Tracks a body's health: Hit subtracts damage and at zero or below calls Die, which may add
 * points to GameManager's score, spawns any death effect named Explosion, and destroys the object.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    public float health = 20f;
    public int points = 10;
    public GameObject deathEffect;

    public void Hit(float damage)
    {
        health -= damage;
        if (health <= 0f)
        {
            Die(true);
        }
    }

    //score = false when the death gives no points (e.g. ramming the player)
    public void Die(bool score)
    {
        if (score)
        {
            FindObjectOfType<GameManager>().IncreaseScore(points);
        }

        if (deathEffect != null)
        {
            GameObject aux = Instantiate(deathEffect, transform.position, transform.rotation);
            aux.name = "Explosion";
        }

        Destroy(gameObject);
    }
}

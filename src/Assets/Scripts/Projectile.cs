/*
 * Moves a projectile forward each frame and damages objects tagged targetTag while it overlaps
 * them, at most once per damageCD. Player damage goes through GameManager, and other targets
 * through Character.Hit. It can detonate into an effect on a timer or on impact, and it is removed
 * after a hit when destroyOnHit is set.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public float speed = 10f;
    public float damage = 10f;
    public string targetTag = "Enemy";
    public bool destroyOnHit = true;
    public float damageCD = 0f;
    private float cd;
    private bool canDamage = true;
    public bool isTimed = false;
    public float detonationDelay = 1f;
    public GameObject detonationEffect;

    // Update is called once per frame
    void Update()
    {
        transform.position += transform.up * speed * Time.deltaTime;

        //detonation
        if(isTimed == true)
        {
            if(detonationDelay <= 0)
            {
                Detonate();
                // Cleared so that a timed projectile detonates only once.
                isTimed = false;
            }
            else
            {
                detonationDelay -= Time.deltaTime;
            }
        }

        //damage cooldown
        cd -= Time.deltaTime;
        // canDamage is refreshed once per frame from cd, which the trigger handler resets to
        // damageCD after each hit.
        if (cd <= 0)
        {
            canDamage = true;
        }
        else
        {
            canDamage = false;
        }
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        //damage
        if (other.gameObject.tag == targetTag && canDamage == true)
        {
            if(targetTag == "Player")
            {
                FindObjectOfType<GameManager>().DamagePlayer(damage);
            }
            else
            {
                //damage other object
                other.GetComponent<Character>().Hit(damage);
            }
            cd = damageCD;
            
            if(detonationEffect != null)
            {
                //impact detonation
                Detonate();
            }



            //force death on hit
            if (destroyOnHit == true)
            {
                Destroy(gameObject);
            }
        }
    }

    void Detonate()
    {
        // Stops the projectile in place in case it survives detonation.
        speed = 0f;
        GameObject aux = Instantiate(detonationEffect, transform.position, transform.rotation);
        aux.name = "detonation";

        if (destroyOnHit == true)
        {
            Destroy(gameObject);
        }
    }
}

/*
 * Drives an enemy ship. Each frame it turns toward the player and moves to hold a set distance
 * from it. If it has a projectile prefab, it fires when a ray from its nose hits the player or a
 * shield within range, and it sidesteps when another enemy blocks that ray. Touching the player
 * deals clash damage through GameManager and kills the enemy.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float speed = 2f;
    public float angularspeed = 180f;
    public float targetMinDistance;

    public float clashDamage = 10f;
    public float shootRange = 6f;
    public float shootDelay = 0.8f;

    public GameObject projectile;

    //local variables
    private Transform _player = null;
    private float shootCD = 0f;
    /// <summary>
    /// Sidestep direction, -1 or 1, chosen once in Start.
    /// </summary>
    private int sideway;

    // Start is called before the first frame update
    void Start()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null) _player = GameObject.FindGameObjectWithTag("Player").transform;
        sideway = Random.Range(0, 2);
        if (sideway == 0) sideway = -1;
    }

    // Update is called once per frame
    void Update()
    {
        Control();
        //shoot
        if (projectile != null)
        {
            Vector2 distance = _player.transform.position - transform.position;
            
            // The ray starts one unit ahead along the facing direction, so it reports what lies in
            // front of the nose.
            RaycastHit2D hit = Physics2D.Raycast(transform.position + transform.up, transform.up);
            
            //if player is center screen and in range, shoot center
            if (hit.collider != null && (hit.collider.gameObject.tag == "Player" || hit.collider.gameObject.tag == "Shield") && distance.magnitude < shootRange && shootCD <= 0)
            {
                GameObject aux = Instantiate(projectile, transform.position, transform.rotation);
                aux.name = "Projectile";
                shootCD = shootDelay;
            }
            else if (hit.collider != null && hit.collider.gameObject.tag == "Enemy")
            {
                // Sidesteps while another enemy is in the line of fire; the shot cooldown does not
                // tick on these frames.
                transform.position += sideway * 1.5f * Vector3.right * Time.deltaTime;
            }
            else
            {
                shootCD -= Time.deltaTime;
            }
        }
    }

    void Control()
    {
        if (_player == null)
        {
            if (GameObject.FindGameObjectWithTag("Player") == null) return;
            _player = GameObject.FindGameObjectWithTag("Player").transform;
        }
        float dist = (_player.transform.position - this.transform.position).magnitude;
        float vel = 0;
        if (dist > targetMinDistance)
        {
            // Lerp clamps its factor to 0..1, so speed ramps up over the first 2 units past
            // targetMinDistance. For example, speed 2, targetMinDistance 3 and dist 4 give factor
            // 0.5 and vel 1. Inside that distance the ship backs off in the same way.
            vel = Mathf.Lerp(0f, speed, 0.5f * (dist - targetMinDistance));
        }
        else
        {
            vel = Mathf.Lerp(0f, -speed, 0.5f * (-dist + targetMinDistance));
        }
        transform.position += vel * transform.up * Time.deltaTime;

        //chase
        Quaternion rotationToTarget = Quaternion.LookRotation(transform.forward, _player.position - transform.position);
        // LookRotation that keeps the view axis points transform.up at the player, and
        // RotateTowards caps the turn at angularspeed degrees per second.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rotationToTarget, angularspeed * Time.deltaTime);
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            FindObjectOfType<GameManager>().DamagePlayer(clashDamage);
            gameObject.GetComponent<Character>().Die(false);
        }
    }
}

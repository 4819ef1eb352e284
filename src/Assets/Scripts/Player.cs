/*
 * Controls the player's ship. It moves from the Horizontal and Vertical axes, turns to face the
 * mouse, fires on Fire1 and triggers the GameManager's shift drive on Fire2 once charged.
 * directControl chooses whether movement follows the screen axes or the ship's own axes, and both
 * modes keep the ship within the two limits. Shooting either spawns one projectile per cooldown or
 * keeps one child projectile alive while the button is held, and the weapons bar shows cooldown
 * progress.
 */
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    const float _WEAPONS_BAR_MAX_HEIGHT_ = 44f;

    public float speed = 5f;
    public float shootCD = 0.2f;
    public GameObject projectile;
    public bool isPermanentProjectile;

    public Vector2 upperRightLimit = Vector2.one;
    public Vector2 lowerLeftLimit = -Vector2.one;

    //ui
    public Image weaponsBar;

    /// <summary>
    /// Counts down every frame and may go negative; a shot is allowed at zero or below.
    /// </summary>
    private float currShootCD;

    //control
    //true = local | false = global
    public bool directControl = false;

    //private
    private GameObject permanent = null;

    // Start is called before the first frame update
    void Start()
    {
        // Starting full means the first shot waits one full cooldown.
        currShootCD = shootCD;

        // Looked up by object name, which replaces any bar set in the inspector.
        weaponsBar = GameObject.Find("WeaponsCDimg").GetComponent<Image>();
        UpdateWeaponsCDbar();

        // 1 selects local, ship-relative control, matching the preference GameManager toggles.
        directControl = PlayerPrefs.GetInt("control", 0) == 1;
    }

    // Update is called once per frame
    void Update()
    {
        Control();
        Shoot();

        currShootCD -= Time.deltaTime;
        UpdateWeaponsCDbar();
    }

    void Control()
    {
        //get mouse world position
        Vector3 mousePosition = Input.mousePosition;
        mousePosition = Camera.main.ScreenToWorldPoint(mousePosition);
        mousePosition.z = 0;
        //global control
        if (directControl == false)
        {
            // Normalising gives the same speed in every direction, and any non-zero input moves at
            // full speed. xMovement and yMovement zero an axis input that pushes past a limit.
            transform.position += speed * new Vector3(xMovement(), yMovement(), 0).normalized * Time.deltaTime;
        }
        else //local
        {
            transform.position += speed * (xMovement() * this.transform.right + yMovement() * this.transform.up).normalized * Time.deltaTime;
            //the limits above are on the screen's axes: hold the ship inside them
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, lowerLeftLimit.x, upperRightLimit.x), Mathf.Clamp(transform.position.y, lowerLeftLimit.y, upperRightLimit.y), 0);
        }
        //rotate character
        transform.rotation = Quaternion.LookRotation(transform.forward, mousePosition - transform.position);
    }

    void Shoot()
    {
        // Fire1 is read as an axis, so any positive value counts as pressed.
        if (Input.GetAxis("Fire1") > 0f && currShootCD <= 0f)
        {
            if(isPermanentProjectile == false)
            {
                GameObject aux = Instantiate(projectile, transform.position, transform.rotation);
                aux.name = "PermanentWeapon";
                currShootCD = shootCD;
            }
            else
            {
                if(permanent == null)
                {
                    // Only one permanent projectile exists at a time, and parenting makes it
                    // follow the ship.
                    permanent = Instantiate(projectile, transform.position, transform.rotation);
                    permanent.transform.SetParent(this.transform);
                }
            }
            
        }
        else if (Input.GetAxis("Fire1") <= 0f && isPermanentProjectile == true)
        {
            // Releasing the button removes the held projectile, so the next press creates a fresh
            // one.
            Destroy(permanent);
            permanent = null;
        }
        //SHIFT
        if (Input.GetAxis("Fire2") > 0f && FindObjectOfType<GameManager>().isShiftEnabled())
        {
            FindObjectOfType<GameManager>().ActivateShiftDrive();
        }
    }

    float xMovement()
    {
        float direction = Input.GetAxis("Horizontal");
        // Input pointing away from the limit is kept, so a ship at an edge can still move back in.
        if (direction > 0)
        {
            if(transform.position.x >= upperRightLimit.x)
            {
                direction = 0;
            }
        }
        else if (direction < 0)
        {
            if (transform.position.x <= lowerLeftLimit.x)
            {
                direction = 0;
            }
        }
        return direction;
    }

    float yMovement()
    {
        float direction = Input.GetAxis("Vertical");
        if (direction > 0)
        {
            if (transform.position.y >= upperRightLimit.y)
            {
                direction = 0;
            }
        }
        else if (direction < 0)
        {
            if (transform.position.y <= lowerLeftLimit.y)
            {
                direction = 0;
            }
        }
        return direction;
    }

    void UpdateWeaponsCDbar()
    {
        // Bar height grows from 0 to 44 as the cooldown runs out: shootCD 0.2 with 0.05 left gives
        // 0.75 and 33 units. The clamp holds it at 44 once currShootCD goes negative.
        weaponsBar.rectTransform.sizeDelta = new Vector2(weaponsBar.rectTransform.rect.width, _WEAPONS_BAR_MAX_HEIGHT_ * Mathf.Clamp(1f - currShootCD / shootCD, 0f, 1f));
    }

    //clear the permanent laser after death
    private void OnDestroy()
    {
        if(permanent != null)
        {
            Destroy(permanent);
            permanent = null;
        }
    }
}

/*
 * Runs the game session: score, player health, the shift drive that swaps the player's ship,
 * camera shake, pause, mute, control mode and game over. Update drives the score animation and the
 * pause toggle, and while not paused it also drives the shake and the shift bar. Other scripts
 * call DamagePlayer, IncreaseScore, ActivateShiftDrive and GameOver. Pausing and game over both go
 * through DisableAll, which sets paused and switches the behaviours of explosions, ships,
 * projectiles, enemies and the spawner. The mute and control choices are stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    //constants
    const float _WOBBLE_TIME_ = 0.3f;
    const float _WOBBLE_WIDTH_ = 0.05f;
    /// <summary>
    /// Health bar width in UI units at full health.
    /// </summary>
    const float _MAX_WIDTH_ = 128f;

    //public
    public GameObject gameOverPanel;
    public Text goScore;
    public Text goHighscore;
    public Image[] soundPilot;
    public AudioSource audioSource;

    public GameObject[] ships;
    

    public Text scoreText;
    public Image healthBar;

    public float playerHealth = 100f;
    public GameObject playerDeathEffect;

    public Image[] shiftBits;
    public GameObject shiftExplosion;
    public float shiftChargeTime = 5f;
    public float shiftExplodeTime = 5f;

    public GameObject pausePanel;
    public Text pauseIndicator;
    public Text txtGlobalControl;
    public Text txtLocalControl;

    //private
    [SerializeField]
    private int score = 0;
    private float scoreTextCD;
    [SerializeField]
    private float health = 100f;
    /// <summary>
    /// The current ship instance, replaced each time Shift runs.
    /// </summary>
    private GameObject _player;
    /// <summary>
    /// Seconds since the last shift; drives both the charge bar and the automatic shift.
    /// </summary>
    private float shiftCount;
    /// <summary>
    /// Seconds of camera shake left; any positive value means a shake is running.
    /// </summary>
    private float wobbleCD;
    private Vector2 wobbleOffset = Vector2.zero;
    private Vector3 CameraPosition;
    [SerializeField]
    private bool paused = false;
    private int shipID = -1;

    //shift chargebar
    private Color color_shift_empty;
    private Color color_shift_charged;
    private Color color_shift_explode;

    void Awake()
    {
        System.DateTime dt = System.DateTime.Now;
        // Seeds Unity's random generator from the clock so that ship picks and spawns vary between
        // runs.
        Random.seed = dt.Millisecond * System.DateTime.Now.Second * System.DateTime.Now.Minute;
    }

    // Start is called before the first frame update
    void Start()
    {
        _player = GameObject.FindGameObjectWithTag("Player");
        CameraPosition = Camera.main.transform.position;

        // Clears paused and enables every gameplay behaviour found in the scene.
        DisableAll(false);

        // GameOver disables the music picker, so it is switched back on here.
        FindObjectOfType<AudioManager>().enabled = true;

        scoreText.text = score.ToString();
        health = playerHealth;
        color_shift_empty = new Color(0.27f, 1f, 1f, 0.2f);
        color_shift_charged = new Color(0.27f, 1f, 1f, 1f);
        color_shift_explode = new Color(1f, 0.27f, 0.27f, 1f);
        // shiftCount is still 0 here, so every bit gets the empty colour.
        int barID = Mathf.FloorToInt(shiftCount * shiftBits.Length / shiftChargeTime);
        foreach (var bit in shiftBits)
        {
            bit.color = Color.Lerp(color_shift_empty, color_shift_charged, shiftCount * shiftBits.Length / shiftChargeTime - barID);
        }

        //sound management
        if (PlayerPrefs.GetInt("audio", 1) == 1)
        {
            audioSource.volume = 0.25f;
            soundPilot[0].enabled = false;
            soundPilot[1].enabled = true;
        }
        else
        {
            audioSource.volume = 0f;
            soundPilot[1].enabled = false;
            soundPilot[0].enabled = true;
        }

        //the ship was created inside the level created by the developer but we want it to change at the beginning.
        shipID = Random.Range(0, ships.Length);
        // shipID holds a random index at this point, so Shift picks a different ship and replaces
        // the one placed in the scene.
        Shift();

        // ChangeControl flips the stored mode, so two calls leave the preference unchanged.
        // Together they still colour both labels and set the Player's directControl to match.
        ChangeControl();//bad initialization
        ChangeControl();//good initialization
    }

    // Update is called once per frame
    void Update()
    {
        //animate the score bar
        if(scoreTextCD < 0.7)
        {
            // Eases the shown number toward score by lerping from the current text with factor
            // 2·scoreTextCD. That factor reaches 1 after 0.5 s, so the text lands on score before
            // the 0.7 s window closes. For example, shown 100, score 200 and scoreTextCD 0.1 give
            // 120.
            scoreText.text = Mathf.FloorToInt(Mathf.Lerp(int.Parse(scoreText.text), score, 2 * scoreTextCD)).ToString();
            scoreTextCD += Time.deltaTime;
        }

        //pause
        if ((Input.GetButtonDown("Pause") || Input.GetButtonDown("Cancel")) && !gameOverPanel.activeSelf)
        {
            // DisableAll sets paused, so passing !paused toggles it. The game over check stops a
            // finished game from being unpaused.
            DisableAll(!paused);
            pausePanel.SetActive(paused);
            if (paused)
            {
                pauseIndicator.text = "enabled";
                pauseIndicator.color = new Color(0.27f, 1f, 0.27f, 1f);
            }
            else
            {
                pauseIndicator.text = "disabled";
                pauseIndicator.color = new Color(1f, 0.27f, 0.27f, 1f);
            }
        }

        //do everything else if is not paused
        if (paused == false)
        {
            //player death effect
            if (wobbleCD > 0)
            {
                //move in wobble range
                Camera.main.transform.position = new Vector3(
                    _WOBBLE_WIDTH_ * Mathf.Sin(wobbleOffset.x + wobbleCD * 6 * Mathf.PI / _WOBBLE_TIME_),
                    _WOBBLE_WIDTH_ * Mathf.Sin(wobbleOffset.y + wobbleCD * 6 * Mathf.PI / _WOBBLE_TIME_),
                    Camera.main.transform.position.z);
                // The camera's x and y follow sines around the origin with amplitude 0.05. Over
                // the 0.3 s shake the phase sweeps 6π, which is three full swings, and the random
                // offsets keep the two axes out of step.
                wobbleCD -= Time.deltaTime;
                //end shacking camera
                if (wobbleCD <= 0)
                {
                    // Restores the position captured in Start.
                    Camera.main.transform.position = CameraPosition;
                }
            }

            //shift drawing
            shiftCount += Time.deltaTime;
            // In phase one the bits fill one by one from empty to charged, and in phase two they
            // turn red over shiftExplodeTime; after both phases the drive fires by itself. For
            // example, with four bits, shiftChargeTime 5 and shiftCount 3, the value is 3·4/5 =
            // 2.4, so bit 2 is 40% charged.
            if (shiftCount < shiftChargeTime)
            {
                int state = Mathf.FloorToInt(shiftCount * shiftBits.Length / shiftChargeTime);
                shiftBits[state].color = Color.Lerp(color_shift_empty, color_shift_charged, shiftCount * shiftBits.Length / shiftChargeTime - state);
            }
            else if (shiftCount >= shiftChargeTime && shiftCount < shiftChargeTime+shiftExplodeTime)
            {
                // Uses the same indexing, counted from the end of the charge phase.
                int state = Mathf.FloorToInt((shiftCount - shiftChargeTime) * shiftBits.Length / shiftExplodeTime);
                shiftBits[state].color = Color.Lerp(color_shift_charged, color_shift_explode, (shiftCount - shiftChargeTime) * shiftBits.Length / shiftExplodeTime - state);
            }
            else
            {
                ActivateShiftDrive();
            }
        }

        // Volume 0 counts as muted, and the choice is saved. soundPilot[1] shows sound on and
        // soundPilot[0] shows sound off. This key and C work even while paused.
        if (Input.GetKeyDown(KeyCode.M))//M
        {
            if (audioSource.volume == 0)
            {
                audioSource.volume = 0.25f;
                soundPilot[0].enabled = false;
                soundPilot[1].enabled = true;
                PlayerPrefs.SetInt("audio", 1);
            }
            else
            {
                audioSource.volume = 0f;
                soundPilot[1].enabled = false;
                soundPilot[0].enabled = true;
                PlayerPrefs.SetInt("audio", 0);
            }
        }
        if (Input.GetKeyDown(KeyCode.C))//C
        {
            ChangeControl();
        }
    }

    

    public void GameOver()
    {
        // Freezes all gameplay behaviours, including the spawner, so SpawnManager stops calling
        // this every frame.
        DisableAll(true);

        gameOverPanel.SetActive(true);
        goScore.text = "Score: " + score.ToString();

        // The highscore is only overwritten when beaten, then read back for display.
        int record = PlayerPrefs.GetInt("highscore", 0);
        if (score > record)
        {
            PlayerPrefs.SetInt("highscore", score);
        }
        //chargar highscore
        goHighscore.text = "Highscore: " + PlayerPrefs.GetInt("highscore", score);

        //disable BG audio
        FindObjectOfType<AudioManager>().enabled = false;
    }

    public void LoadLevel(string name)
    {
        SceneManager.LoadScene(name);
    }

    public void Shift()
    {
        // Picks any index except the current one. Range excludes its upper bound and gives 0..n-2,
        // and values at or above shipID move up by one. For example, with three ships and shipID
        // 1, 0 stays 0 and 1 becomes 2.
        int newid = Random.Range(0, ships.Length-1);
        if (newid >= shipID) newid++;
        
        if (_player != null)
        {
            // Destroy takes effect at the end of the frame, so the old ship's transform can still
            // seed the new ship's position and rotation below.
            Destroy(_player);
        }
        _player = Instantiate(ships[newid], _player.transform.position, _player.transform.rotation);
        shipID = newid;
    }

    public void IncreaseScore(int points)
    {
        score += points;
        // Restarts the score text animation in Update.
        scoreTextCD = 0f;
    }

    public void DamagePlayer(float damage)
    {
        health -= damage;

        if (health <= 0f)
        {
            healthBar.rectTransform.sizeDelta = new Vector2(0f, healthBar.rectTransform.rect.height);

            if(playerDeathEffect != null)
            {
                GameObject aux = Instantiate(playerDeathEffect, transform.position, transform.rotation);
                aux.name = "Explosion";
            }

            GameOver();
        }
        else
        {
            UpdateHealthbar();

            //TopDown shake camera
            if (wobbleCD <= 0)
            {
                // A new shake starts only when none is running, so rapid hits do not keep
                // extending it.
                wobbleCD = _WOBBLE_TIME_;
                wobbleOffset = new Vector2(Random.Range(-_WOBBLE_TIME_ * 10, _WOBBLE_TIME_ * 10), Random.Range(-_WOBBLE_TIME_ * 10, _WOBBLE_TIME_ * 10));
            }
        }
    }

    void UpdateHealthbar()
    {
        // Width scales with remaining health: 75 of 100 gives 96 of 128.
        healthBar.rectTransform.sizeDelta = new Vector2(_MAX_WIDTH_ * health / playerHealth, healthBar.rectTransform.rect.height);
    }

    public void ActivateShiftDrive()
    {
        //error if no player exists
        if (_player == null)
        {
            return;
        }

        //reset shift counter
        shiftCount = 0f;

        //reset shift shiftbar
        int state = Mathf.FloorToInt(shiftCount * shiftBits.Length / shiftChargeTime);
        // shiftCount is now 0, so state is 0 and every bit returns to the empty colour.
        foreach (var bit in shiftBits)
        {
            bit.color = Color.Lerp(color_shift_empty, color_shift_charged, shiftCount * shiftBits.Length / shiftChargeTime - state);
        }

        //do the cool effects!
        GameObject aux = Instantiate(shiftExplosion, _player.transform.position, _player.transform.rotation);
        aux.name = "ShiftExplosion";
        // The shift-drive shake lasts 1.5 times a hit shake, 0.45 s.
        wobbleCD = _WOBBLE_TIME_ * 1.5f;
        wobbleOffset = new Vector2(Random.Range(-_WOBBLE_TIME_ * 10, _WOBBLE_TIME_ * 10), Random.Range(-_WOBBLE_TIME_ * 10, _WOBBLE_TIME_ * 10));

        //really shift!
        Shift();
    }

    /// <summary>
    /// True once the charge phase is complete; Player checks this before firing the drive early.
    /// </summary>
    public bool isShiftEnabled()
    {
        return shiftCount >= shiftChargeTime;
    }

    /// <summary>
    /// true pauses and false resumes. Only objects the Find calls return, which means active ones,
    /// are switched.
    /// </summary>
    void DisableAll(bool state)
    {
        paused = state;

        //Explosions
        Explosion[] exps = FindObjectsOfType<Explosion>();
        foreach (var exp in exps)
        {
            exp.enabled = !state;
        }

        //ships
        Player Pc = FindObjectOfType<Player>();
        if (Pc != null) Pc.enabled = !state;
        Character[] Chs = FindObjectsOfType<Character>();
        foreach (var character in Chs)
        {
            character.enabled = !state;
        }
        Projectile[] pjs = FindObjectsOfType<Projectile>();
        foreach (var prj in pjs)
        {
            // The projectile's audio is switched along with it.
            AudioSource audio = prj.gameObject.GetComponent<AudioSource>();
            if (audio != null) audio.enabled = !state;
            prj.enabled = !state;
        }

        //enemies
        Enemy[] enms = FindObjectsOfType<Enemy>();
        foreach (var enm in enms)
        {
            enm.enabled = !state;
        }

        //spawn manager
        SpawnManager sp = FindObjectOfType<SpawnManager>();
        if (sp != null) sp.enabled = !state;
    }

    /// <summary>
    /// set control to global if local was active and vice versa
    /// </summary>
    public void ChangeControl()
    {
        // Switches to the mode opposite the stored one, where 1 is local and 0 is global, matching
        // Player.directControl. A Player must exist, since its field is set directly.
        if (PlayerPrefs.GetInt("control", 0) == 1)
        {
            //global control
            txtGlobalControl.color = new Color(0.27f, 1f, 0.27f, 1f);
            txtLocalControl.color = new Color(1f, 0.27f, 0.27f, 1f);
            PlayerPrefs.SetInt("control", 0);
            FindObjectOfType<Player>().directControl = false;
        }
        else
        {
            //local coontrol
            txtGlobalControl.color = new Color(1f, 0.27f, 0.27f, 1f);
            txtLocalControl.color = new Color(0.27f, 1f, 0.27f, 1f);
            PlayerPrefs.SetInt("control", 1);
            FindObjectOfType<Player>().directControl = true;
        }
    }

    /// <summary>
    /// Leaves pause from the UI; it mirrors the unpause branch in Update.
    /// </summary>
    public void Resume()
    {
        DisableAll(false);
        pausePanel.SetActive(false);
        pauseIndicator.text = "disabled";
        pauseIndicator.color =new Color(1f, 0.27f, 0.27f, 1f);
    }
}

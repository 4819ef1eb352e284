/*
 * Spawns enemy waves in order. Each wave places its count of enemies one at a time, spawnDelay
 * apart, at random spawn points, with waveDelay between waves. After the last wave is used up it
 * waits until no Enemy remains, then calls GameManager.GameOver.
 */
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    [System.Serializable]
    public class Wave
    {
        public GameObject Enemy;
        public int count = 10;
        public float spawnDelay = 0.2f;
    }

    public Wave[] waves;
    public Transform[] locations;
    public float waveDelay = 1f;
    public float growthRatio = 0.1f;

    //private
    private int waveIndex = 0;
    private float spawnDelayCD = 0f;
    /// <summary>
    /// Starts at 1 second, so the first wave waits one second whatever waveDelay is.
    /// </summary>
    private float waveDelayCD = 1f;
    private bool isEmpty = false;

    private Transform _player = null;

    // Update is called once per frame
    void Update()
    {
        if(_player == null && GameObject.FindGameObjectWithTag("Player") != null)
        {
            _player = GameObject.FindGameObjectWithTag("Player").transform;
        }

        if (isEmpty)
        {
            //search for enemies remaining
            Enemy[] enmArray = FindObjectsOfType<Enemy>();

            //win screen when no enemies are left
            if (enmArray.Length <= 0)
            {
                // GameOver disables this spawner through DisableAll, so this call happens only
                // once.
                FindObjectOfType<GameManager>().GameOver();
            }
        }
        //wave delay(used between waves)
        else if (waveDelayCD <= 0)
        {
            //spawn cooldown
            Spawn();
        }
        else
        {
            waveDelayCD -= Time.deltaTime;
        }
    }

    void Spawn()
    {
        //spawn of current wave
        if (waves[waveIndex].count > 0)
        {
            if (spawnDelayCD <= 0)
            {
                PlaceEnemy();
            }
            else
            {
                //spawn cooldown
                spawnDelayCD -= Time.deltaTime;
            }
        }
        //next wave
        else if (waveIndex < waves.Length - 1)
        {
            // The spawnDelayCD left from the last spawn still applies before the new wave's first
            // enemy.
            waveIndex++;
            waveDelayCD = waveDelay;
        }
        //empty waves (end)
        else
        {
            Empty();
        }
    }

    void Empty()
    {
        isEmpty = true;
    }

    //place an enemy in a random location
    void PlaceEnemy()
    {
        int id = Random.Range(0, locations.Length);
        GameObject aux = Instantiate(waves[waveIndex].Enemy, locations[id].transform.position, Quaternion.Euler(0,0,Random.Range(0f,360f)));
        aux.name = "Enemy";
        // The count is decremented on the shared Wave object, so each wave is used up as it
        // spawns.
        waves[waveIndex].count--;
        spawnDelayCD = waves[waveIndex].spawnDelay;
    }
}

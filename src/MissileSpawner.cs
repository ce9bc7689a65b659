/*
 * At most once per whole second of game time, this may spawn a missile chosen by weighted ratios.
 * The spawn chance rises linearly from minFrequency to maxFrequency. Live missiles are capped at
 * spawnLimit, and each missile gives its slot back through RemoveFromStack.
 */
using UnityEngine;

public class MissileSpawner : MonoBehaviour
{
    public GameObject[] missiles;
    public int[] ratios;
    public float minFrequency;
    public float maxFrequency;

    //stack management
    public int spawnLimit;
    private int ratioSum = 0;
    private int lastSec;
    private float frequency;
    private float frequencyStep;
    private int missileCount;

    // Start is called before the first frame update
    void Start()
    {
        missileCount = 0;
        frequency = minFrequency;
        // Frequency steps up once per second tick, so it reaches maxFrequency after 600 ticks.
        frequencyStep = (maxFrequency - minFrequency) / 600;
        foreach (var ratio in ratios) {
            ratioSum += ratio;
        }
    }

    public void RemoveFromStack()
    {
        missileCount--;
    }

    // Update is called once per frame
    void Update()
    {
        if ((int)Time.time > lastSec) {
            lastSec = (int)Time.time;
        } else {
            return;
        }

        if (missileCount < spawnLimit && Random.Range(0f, 1f) <= frequency)
        {
            // Weighted pick: ratios {1, 3} give a sum of 4, so r = 0.5 picks index 0 and r = 2.5
            // picks index 1.
            float r = Random.Range(0f, ratioSum);
            int idx = 0;
            for (int i = 0; i < ratios.Length; i++)
            {
                idx += ratios[i];
                if (idx >= r)
                {
                    idx = i;
                    break;
                }
            }
            GameObject missile = GameObject.Instantiate(missiles[idx], transform.parent);
            missile.transform.SetPositionAndRotation(transform.position, transform.rotation);
            missile.GetComponent<MissileNavigation>().Init(this);
            missileCount++;
        }
        frequency = Mathf.Min(maxFrequency, frequency + frequencyStep);
    }
}

/*
 * Adds scoreToAdd to the score holder's counter whenever an Ammo-tagged collider enters this
 * trigger. When unset, the holder is the object named Player.
 */
using UnityEngine;

public class ScoreAdditor : MonoBehaviour
{
    public int scoreToAdd = 1;
    public GameObject scoreHolder;
    private ScoreCounter scoreCounter;
    // Start is called before the first frame update
    void Awake()
    {
        if(scoreHolder == null)
        {
            scoreHolder = GameObject.Find("Player");
        }
        scoreCounter = scoreHolder.GetComponent<ScoreCounter>();
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.tag.Equals("Ammo"))
        {
            scoreCounter.AddScore(scoreToAdd);
        }
    }
}

/*
 * Keeps a running score and mirrors it into the static ScoreInstance.score, which outlives this
 * object and is read after a scene change.
 */
using UnityEngine;

public class ScoreInstance
{
    public static int score;
}

public class ScoreCounter : MonoBehaviour
{
    private int score;
    // Start is called before the first frame update
    void Start()
    {
        score = 0;
        ScoreInstance.score = score;
    }

    public void AddScore(int score)
    {
        this.score += score;
        ScoreInstance.score = this.score;
    }

    public int GetScore()
    {
        return score;
    }
}

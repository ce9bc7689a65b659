using TMPro;
using UnityEngine;

public class GameOverScore : MonoBehaviour
{
    private TMP_Text textMesh;
    // Start is called before the first frame update
    void Start()
    {
        textMesh = GetComponent<TMP_Text>();
        // ScoreInstance.score is static, so it still holds the last game's score after the scene
        // load.
        textMesh.text = "Score: " + ScoreInstance.score.ToString();
    }
}

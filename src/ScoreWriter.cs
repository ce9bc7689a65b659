using TMPro;
using UnityEngine;

public class ScoreWriter : MonoBehaviour
{
    private ScoreCounter scoreCounter;
    private TMP_Text textMesh;
    public GameObject scoreHolder;
    // Start is called before the first frame update
    void Start()
    {
        scoreCounter = scoreHolder.GetComponent<ScoreCounter>();
        textMesh = GetComponent<TMP_Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilt every frame; scoreHolder must be assigned and must carry a ScoreCounter.
        textMesh.text = "Score: " + scoreCounter.GetScore().ToString();
    }
}

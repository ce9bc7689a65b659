// Stand-in for TextMesh Pro's text component (Unity can't run here): it keeps the text a frame would draw.
namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text = "";
    }
}

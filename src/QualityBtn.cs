/*
 * Cycles the graphics quality on each click and shows the level's name on the button's child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class QualityBtn : MonoBehaviour
{
    [SerializeField]
    private Optimization optimization;
    private Text txt;
    private int qualityCount;

    private void Awake()
    {
        txt = GetComponentInChildren<Text>();
        qualityCount = System.Enum.GetNames(typeof(Optimization.QualityGraphicsLevel)).Length;
        // The button starts hidden.
        gameObject.SetActive(false);
        txt.text = "H I G H";
    }

    public void OnClickBtn()
    {
        int quality = (int)optimization.Quality;
        quality++;
        // With 4 levels, Ultra (3) plus 1 gives 4, which wraps to Low (0).
        if (quality >= qualityCount)
        {
            quality = 0;
        }
        optimization.Quality = (Optimization.QualityGraphicsLevel)quality;
        txt.text = TextDecorator.Decorate(optimization.Quality.ToString(), false);
    }
}

/*
 * One toggle for each graphics quality option. Init finds its label and the parent quality screen,
 * then turns the toggle on if its option is the current quality. Each show sets the translated
 * label, and a click makes its option the screen's quality.
 */
using Localization;
using UnityEngine;
using UnityEngine.UI;

public class GraphicsBtn : MonoBehaviour, ILifeCycle {

    [SerializeField] private Optimization.QualityGraphicsLevel option;

    private Text txt;
    private GraphicsQualityScreen screen;

    public void Init()
    {
        txt = GetComponentInChildren<Text>();
        // The search starts at the parent, so the quality screen above this button is found rather
        // than anything on the button itself.
        screen = transform.parent.GetComponentInParent<GraphicsQualityScreen>();
        
        // Init reads the quality only once, so the toggle state reflects the level in effect when
        // Init ran.
        GetComponent<Toggle>().isOn = (option == screen.Quality);
    }

    public void WhenShowScreen()
    {
        switch (option)
        {
            case Optimization.QualityGraphicsLevel.Low:
                txt.text = "low_quality".TranslateAndDecorate();
                break;
            case Optimization.QualityGraphicsLevel.Medium:
                txt.text = "middle_quality".TranslateAndDecorate();
                break;
            case Optimization.QualityGraphicsLevel.High:
                txt.text = "high_quality".TranslateAndDecorate();
                break;
            case Optimization.QualityGraphicsLevel.Ultra:
                txt.text = "ultra_quality".TranslateAndDecorate();
                break;
            // Any other level keeps the label text already in the scene.
            default:
                break;
        }
    }

    public void WhenCloseScreen()
    {}

    public void OnClick()
    {
        screen.Quality = option;
    }
}

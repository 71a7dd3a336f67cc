/*
 * Passes quality reads and writes through to an Optimization component and writes the chosen level
 * to saved data when the screen closes.
 */
using UnityEngine;

public class GraphicsQualityScreen : GameScreen
{
    [SerializeField] private Optimization optimization;
    
    public void OnBack()
    {
        Close(true);
    }

    public Optimization.QualityGraphicsLevel Quality
    {
        get { return optimization.Quality; }
        set { optimization.Quality = value; }
    }

    public override void WhenCloseScreen()
    {
        base.WhenCloseScreen();
        // The choice reaches saved data only here, on close.
        SaveDataFile.Instance.Data.Quality = optimization.Quality;
        SaveDataFile.Instance.Save();
    }
}

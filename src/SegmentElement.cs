/*
 * Segment root whose start and finish markers are sized to its road count. Align moves the segment
 * to its parent's origin, puts start at x 0 and finish at x Length, and publishes Length and
 * CountRoads through static fields. Start marks the world as loaded from the editor, stores the
 * segment data from HierarchyController and loads the World scene.
 */
using UnityEngine;

[SelectionBase]
public class SegmentElement : MonoBehaviour {
    #region Data

    public const int MinCountRoads = 2;
    public const int MaxCountRoads = 5;
    public const float MinLength = 1;
    public const float MaxLength = 100;

    public SegmentInfo.ModeSegmentType Mode;
    public SegmentInfo.DifficultySegmentType Difficulty;

    public float Length;
    public static float GlobalLength;

    public int CountRoads;
    public static float GlobalCountRoads;

    private Transform _startTrans;
    private Transform _finishTrans;

    /// <summary>
    /// Признак успешности инициализации объекта
    /// </summary>
    private bool _isInit = false;
    #endregion

    #region MonoBehaviour Methods

    void Start() {
        GameEditorController.TypeWorld = GameEditorController.TypeWorldForLoadSegments.Editor;
        HierarchyController editor = new HierarchyController();
        GameEditorController.CurrentSegment = editor.GetSegmentData();

        Application.LoadLevel("World");
    }
    #endregion Methods

    #region Public Methods

    public void Init() {
        // The markers are looked up only once, since Align calls Init every time and relies on
        // this guard.
        if(_isInit) {
            return;
        }

        _startTrans = gameObject.transform.FindChild("Start");
        _finishTrans = gameObject.transform.FindChild("Finish");

        _isInit = true;
    }

    public void Align() {
        Init();

        transform.localPosition = Vector3.zero;

        AlignTarns(_startTrans,0);
        AlignTarns(_finishTrans,Length);

        GlobalLength = Length;
        GlobalCountRoads = CountRoads;
    }

    #endregion Methods

    #region Private Methods

    private void AlignTarns(Transform trans, float x) { 
        trans.localScale = new Vector3(1, CountRoads, 1);
        // Each marker is stretched to CountRoads in height and centred vertically, so with 4 roads
        // it spans y 0 to 4 around a centre of 2.
        trans.localPosition = new Vector3(x, CountRoads / 2.0f, 0);
    }
    #endregion Methods
}

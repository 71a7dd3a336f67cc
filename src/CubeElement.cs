/*
 * Grid block whose four flags turn the matching spike objects on its Cube3D on or off, and whose
 * position snaps to half-unit cells. Start runs Init, which finds the first Cube3D on the object
 * or its children, and then View, which applies Up, Down, Left and Right to the spike objects.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[SelectionBase]
public class CubeElement : MonoBehaviour, IAlignElement {
    public enum RotationCube {
        front,
        up,
        down,
        left,
        right,
        back
    }

    #region Public Fields

    public bool Up;
    public bool Down;
    public bool Left;
    public bool Right;
    public RotationCube Angle = RotationCube.front;
    /// <summary>
    /// The entries follow RotationCube in enum order. Front is no rotation, back is 180 degrees
    /// about x, and each other entry is 90 degrees about one axis.
    /// </summary>
    public Vector3[] Rotations = new Vector3[] { Vector3.zero * 90f, Vector3.up * 90f, Vector3.down * 90f, Vector3.left * 90f, Vector3.right * 90f, Vector3.right * 180 };

    #endregion

    #region Private Fields
    private Cube3D _cube3D;
    #endregion

    #region MonoBehaviour Methods

    /// <summary>
    ///     Start is called once on startup. 
    /// </summary>
    void Start() {
        Init();
        View();
    }

    #endregion

    #region Public Methods

    /// <summary>
    ///     РРЅРёС†РёР°Р»РёР·Р°С†РёСЏ СЌР»РµРјРµРЅС‚Р°.
    /// </summary>
    public void Init() {
        // If no Cube3D exists, this leaves _cube3D null, and View then returns early instead of
        // touching the spike objects.
        _cube3D = gameObject.GetComponentInChildren<Cube3D>();
    }

    /// <summary>
    /// Р’С‹СЂР°РІРЅРёРІР°РЅРёРµ СЌР»РµРјРµРЅС‚Р° РїРѕ РіСЂРёРґСѓ.
    /// </summary>
    public void AlignToGrid() {
        Vector3 pos = gameObject.transform.localPosition;

        // Uses the same snapping as BonusElement: 1.2 becomes 1.5, then y is clamped to 0.5 to 4.5
        // and x is kept at 0.5 or more.
        pos.x = Round(pos.x);
        pos.y = Round(pos.y);

        pos.x = Math.Max(pos.x, 0.5f);

        pos.y = Math.Max(pos.y, 0.5f);
        pos.y = Math.Min(pos.y, 4.5f);

        pos.z = 0;   

        transform.localPosition = pos;
    }

    /// <summary>
    /// РћР¶РёРІР»РµРЅРёРµ СЌР»РµРјРµРЅС‚Р° (Р°РЅРёРјР°С†РёСЏ Рё С‚.Рї.)
    /// </summary>
    public void View() {
        if(_cube3D == null) {
            return;
        }

        _cube3D.SpikesUp.SetActive(Up);
        _cube3D.SpikesDown.SetActive(Down);
        _cube3D.SpikesLeft.SetActive(Left);
        _cube3D.SpikesRight.SetActive(Right);
    }

    private float Round(float value) {
        return (float)System.Math.Floor(value) + 0.5f;
    }

    #endregion
}

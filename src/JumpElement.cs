using System;
using UnityEngine;

[ExecuteInEditMode]
[SelectionBase]
public class JumpElement : MonoBehaviour, IAlignElement {
    public int CountRoads;
    private Transform _jumpTrans;

    /// <summary>
    ///     Start is called once on startup. 
    /// </summary>
    void Start() {
        Init();
        View();
    }

    /// <summary>
    ///     РРЅРёС†РёР°Р»РёР·Р°С†РёСЏ СЌР»РµРјРµРЅС‚Р°.
    /// </summary>
    public void Init() {
        // The child must be named "Jump". If it is missing, View returns without scaling.
        _jumpTrans = gameObject.transform.FindChild("Jump");
    }

    /// <summary>
    /// Р’С‹СЂР°РІРЅРёРІР°РЅРёРµ СЌР»РµРјРµРЅС‚Р° РїРѕ РіСЂРёРґСѓ
    /// </summary>
    public void AlignToGrid() {
        Vector3 pos = gameObject.transform.localPosition;

        pos.x = Round(pos.x);
        // y depends only on the road count, not on where the element was dragged. For example, 3
        // roads gives y = 1.5, half the stretched height.
        pos.y = CountRoads / 2.0f;

        pos.x = Math.Max(pos.x, 0.5f);

        pos.z = 0;

        transform.localPosition = pos;
    }

    /// <summary>
    /// РћР¶РёРІР»РµРЅРёРµ СЌР»РµРјРµРЅС‚Р° (Р°РЅРёРјР°С†РёСЏ Рё С‚.Рї.)
    /// </summary>
    public void View() {
        if(_jumpTrans == null) {
            return;
        }
        // Stretches the jump across CountRoads roads and then re-snaps, so the position follows
        // the new height.
        _jumpTrans.localScale = new Vector3(1, CountRoads, 1);
        AlignToGrid();
    }

    private float Round(float value) {
        return (float)System.Math.Floor(value) + 0.5f;
    }
}

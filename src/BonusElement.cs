/*
 * Grid piece that shows one of three child models for its bonus type and snaps its local position
 * onto half-unit grid cells. Start runs Init, which looks up the Coin3D, Shield3D and Bullet3D
 * children, and then View, which turns on the one that matches TypeBonus and turns off the other
 * two. AlignToGrid can be called on its own, and View does not call it.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[SelectionBase]
public class BonusElement : MonoBehaviour, IAlignElement {
    public enum BonusSegmentType {
        Bullets,
        Coin,
        Shield
    }

    /// <summary>
    /// РўРёРї Р±РѕРЅСѓСЃР°
    /// </summary>
    public BonusSegmentType TypeBonus;

    /// <summary>
    /// Cached by Init. View treats a null coin child as not yet initialised and does nothing, so
    /// Init must run before View has any effect.
    /// </summary>
    private GameObject _coin3D;
    private GameObject _shield3D;
    private GameObject _bullet3D;

    /// <summary>
    ///     Start is called once on startup. 
    /// </summary>
    private void Start() {
        Init();
        View();
    }

    /// <summary>
    ///     РРЅРёС†РёР°Р»РёР·Р°С†РёСЏ СЌР»РµРјРµРЅС‚Р°.
    /// </summary>
    public void Init() {
        // FindChild returns null for a missing child, and reading .gameObject on that throws, so
        // all three children must exist under these exact names.
        _coin3D = transform.FindChild("Coin3D").gameObject;
        _shield3D = transform.FindChild("Shield3D").gameObject;
        _bullet3D = transform.FindChild("Bullet3D").gameObject;
    }

    /// <summary>
    /// Р’С‹СЂР°РІРЅРёРІР°РЅРёРµ СЌР»РµРјРµРЅС‚Р° РїРѕ РіСЂРёРґСѓ
    /// </summary>
    public void AlignToGrid() {
        Vector3 pos = gameObject.transform.localPosition;

        // Each axis moves to the centre of its unit cell before clamping, so 2.9 becomes 2.5 and
        // -0.3 becomes -0.5.
        pos.x = Round(pos.x);
        pos.y = Round(pos.y);

        pos.x = Math.Max(pos.x, 0.5f);

        // Y is held between the cell centres 0.5 and 4.5, which is five rows, while x only has a
        // lower bound.
        pos.y = Math.Max(pos.y, 0.5f);
        pos.y = Math.Min(pos.y, 4.5f);

        pos.z = 0;

        transform.localPosition = pos;
    }


    /// <summary>
    /// РћР¶РёРІР»РµРЅРёРµ СЌР»РµРјРµРЅС‚Р° (Р°РЅРёРјР°С†РёСЏ Рё С‚.Рї.)
    /// </summary>
    public void View() {
        if(_coin3D == null) {
            return;
        }

        if(TypeBonus == BonusSegmentType.Coin) {
            _coin3D.SetActive(true);
            _shield3D.SetActive(false);
            _bullet3D.SetActive(false);
        } else if(TypeBonus == BonusSegmentType.Shield) {
            _coin3D.SetActive(false);
            _shield3D.SetActive(true);
            _bullet3D.SetActive(false);
        } else if(TypeBonus == BonusSegmentType.Bullets) {
            _coin3D.SetActive(false);
            _shield3D.SetActive(false);
            _bullet3D.SetActive(true);
        } else {
            Debug.LogWarning("Unfined BonusSegmentType!!! in BonusElement.cs");
        }
    }

    /// <summary>
    /// Floor plus one half maps any value in [n, n+1) to n + 0.5, so whole numbers move up by half
    /// a unit: 3.0 becomes 3.5.
    /// </summary>
    private float Round(float value) {
        return (float)System.Math.Floor(value) + 0.5f;
    }
}

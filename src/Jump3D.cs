/*
 * Bonus subtype that adds nothing to Bonus3D.
 */
using UnityEngine;

public class Jump3D : Bonus3D
{

}

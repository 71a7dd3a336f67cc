using UnityEngine;

/// <summary>
/// Has no members; only its component presence matters.
/// </summary>
public class AutoMove : MonoBehaviour
{
}

// Stand-in for the circular gravity force asset: only the force power the game sets; no force is
// applied.
using UnityEngine;

namespace CircularGravityForce
{
    public class CircularGravity : MonoBehaviour
    {
        public float ForcePower;
    }
}

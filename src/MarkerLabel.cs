using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled signpost in the world; the spawner writes its text.
/// </summary>
public class MarkerLabel : BasePoolUnit3D
{
    public Text Label;
}

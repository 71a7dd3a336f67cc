/*
 * Shows in _text how many Incrementor instances have started; the static Counter is shared, so the
 * third one to start shows 3.
 */
using UnityEngine;

public class Incrementor : MonoBehaviour 
{
    static int Counter;
    [SerializeField]
    UnityEngine.UI.Text _text;
	void Start () 
    {
        Counter++;
        _text.text = Counter.ToString();
	}
	
	void Update () 
    {
	}
}

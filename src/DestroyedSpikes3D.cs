/*
 * Holds the LittleSpikes3D pieces of a spike debris object for a Spikes3D parent. Setup restarts
 * every piece, activates the object and returns how many pieces were started, or 0 when isSetup is
 * false. NotViewCount counts pieces that left view, and when all have, it adds that number to the
 * parent's count.
 */
using UnityEngine;

public class DestroyedSpikes3D : MonoBehaviour
{
	// ссылки на частицы и их количество
	private LittleSpikes3D[] _spikes;
	private int _count;
	private int _notViewcount;
	private Spikes3D _parent;

    #region Public

    public void Init(Spikes3D parent)
    {
		_parent = parent;
		_spikes = gameObject.GetComponentsInChildren<LittleSpikes3D>();

        _count = _spikes.Length;

		for (int i = 0; i < _count; i++)
        {
			_spikes[i].Init(this);
        }
    }

    public void Disable()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    public int Setup(bool isSetup, bool isExplosion)
    {
        if (isSetup)
        {
			_notViewcount = 0;

			for (int i = 0; i < _count; i++)
            {
				_spikes[i].Setup(isExplosion);
            }

			gameObject.SetActive(true);

			return _count;
        }

		return 0;
    }

	public int NotViewCount
	{
		get { return _notViewcount; }
		set
		{
			_notViewcount = value;

			if (_notViewcount == _count)
			{
				_parent.NotViewCount += _count;
			}
		}
	}

    #endregion
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the average frame rate over each updateInterval, coloured red below 10, yellow below 30,
/// green otherwise.
/// </summary>
public class FPS : MonoBehaviour 
{
	public Text TextField;
	private float accum=0; // FPS accumulated over the interval
	private int frames=0; // Frames drawn over the interval
	private float timeleft = 0; // Left time for current interval
	public float updateInterval = 0.5F;

	void Start()
	{
		timeleft = updateInterval;
	}

	void Update()
	{
		timeleft -= Time.deltaTime;
		// Sums timeScale divided by the frame time, so the readout scales with time scale; a zero
		// deltaTime here would give infinity.
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if( timeleft <= 0.0 )
		{
			// Averages the per-frame rates, e.g. frames of 60 and 30 give 45, not the frame count
			// per second.
			int fps = (int)(accum/frames);
			TextField.text = string.Format("FPS {0}",fps);

			if (fps<10)
				TextField.color = Color.red;
			else
			if (fps<30)   
				TextField.color = Color.yellow;
			else
				TextField.color = Color.green;

			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}

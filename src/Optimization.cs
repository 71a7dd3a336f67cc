/*
 * Applies a chosen graphics quality level to engine and game settings. Setting Quality stores the
 * level and at once reconfigures Unity's quality level, frame rate, physics step, mini-cube count,
 * particles and the static spike flag. Init loads the saved level through that setter, so
 * particles must be assigned before it runs.
 */
using System;
using UnityEngine;
using Tacticsoft;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class Optimization : MonoBehaviour
{
    public enum QualityGraphicsLevel
    {
        Low,
        Medium,
        High,
        Ultra
    }

	/// <summary>
	/// Static, so other code reads it without a reference to this component.
	/// </summary>
	public static bool isSpikesSheets=false;
	public GameObject particles;
	QualityGraphicsLevel _qualityLevel;

	public QualityGraphicsLevel Quality 
	{
		get
		{ 
			return _qualityLevel; 
		}
		set
		{ 
			_qualityLevel=value;
			SetupQuality(value); 
		}
	}

	public bool BlurEnabled{ get; set; }

	public void Init()
	{
		Quality=SimpleSingelton<SaveDataFile>.Instance.Data.Quality;
	}
	
	void SetupQuality(QualityGraphicsLevel quality)
	{
		switch(quality)
		{
			case QualityGraphicsLevel.Low:
				// Low selects Unity quality index 1, the value of Medium in this enum.
				QualitySettings.SetQualityLevel((int)QualityGraphicsLevel.Medium, true);
				Application.targetFrameRate = 60;
				// Roughly 45 physics steps per second, against 60 for the other levels.
				Time.fixedDeltaTime = 0.02222222f;
			DestroyedCubes3D.CountEnableMiniCubes = 2;
			BlurEnabled=false;
			particles.SetActive(false);
			isSpikesSheets=false;
				break;
			
			case QualityGraphicsLevel.Medium:
				QualitySettings.SetQualityLevel((int)QualityGraphicsLevel.Medium, true);
				Application.targetFrameRate = 60;
				Time.fixedDeltaTime = 0.01666667f; 
			DestroyedCubes3D.CountEnableMiniCubes = 3;
			BlurEnabled=false;
			particles.SetActive(false);
			isSpikesSheets=false;
				break;

			case QualityGraphicsLevel.High:
				QualitySettings.SetQualityLevel((int)QualityGraphicsLevel.High, true);
				Application.targetFrameRate = 60;
				Time.fixedDeltaTime = 0.01666667f;
			// High and Ultra leave BlurEnabled at whatever value it already had.
			DestroyedCubes3D.CountEnableMiniCubes = 4;
			particles.SetActive(true);
			isSpikesSheets=true;
				break;
			
			case QualityGraphicsLevel.Ultra:
				QualitySettings.SetQualityLevel((int)QualityGraphicsLevel.Ultra, true);
				Application.targetFrameRate = 60;
				Time.fixedDeltaTime = 0.01666667f;
			DestroyedCubes3D.CountEnableMiniCubes = 5;
			particles.SetActive(true);
			isSpikesSheets=true;
				break;
		}
	}
	
	/// <summary>
	/// Returns High regardless of the current setting.
	/// </summary>
	public static QualityGraphicsLevel GetQualityLevel()
	{
		return QualityGraphicsLevel.High;
	}
}

/*
 * Runs four meters that drain over time. Each meter's only stored state is a timestamp kept in
 * PlayerPrefs, and every physics step turns the time since then into a percent of spendSeconds.
 * The first launch seeds random, partly drained timestamps. Later launches load the saved ones and
 * replace any zero with now. AddPoints moves a timestamp later and saves all four. Every array
 * needs four entries, indexed by ActionType cast to int.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ValuesController : MonoBehaviour
{
	public Image[] circleFills;

	public Image[] colorCircles;

	public Sprite[] colorSprites;

	[Range(1000, 5000)]
	public int[] spendSeconds;

	[HideInInspector]
	public float[] values;

	/// <summary>
	/// Seconds since the Unix epoch (UTC) when each meter was last full; points move it forward,
	/// up to now.
	/// </summary>
	private int[] timestamps;

	private void Start ()
	{
		values = new float[4];
		timestamps = new int[4];

		if (!PlayerPrefs.HasKey("Already"))
		{
			SetRandomTimeStamps();
			PlayerPrefs.SetInt("Already", 1);
		};

		LoadTimestamps();
		UpdateValues();
    }
	
	public void AddPoints(ActionType action, int points)
	{
		// Adding points moves the timestamp later, refilling by that many seconds; it is capped at
		// now, so a full meter banks nothing.
		timestamps[(int)action] = Mathf.Min(timestamps[(int)action] + points, ConvertToTimestamp(DateTime.Now));
		SaveTimeStamps();
	}

	private void FixedUpdate ()
	{
		UpdateValues();
    }

	private void SetRandomTimeStamps()
	{
		for (int i = 0; i < 4; i++)
		{
            // Each meter starts between a sixth of its spend time and the full spend time in the
            // past. For example, 3000 s gives 500 to 2999 s, which is about 83% to 0% full.
            PlayerPrefs.SetInt("Timestamp" + i, ConvertToTimestamp(DateTime.Now) - UnityEngine.Random.Range(spendSeconds[i]/6, spendSeconds[i]));
		}
	}

	private void ResetAllTimestamps()
	{
		for (int i = 0; i < 4; i++)
		{
            PlayerPrefs.SetInt("Timestamp" + i, ConvertToTimestamp(DateTime.Now));
		}
	}

	private void SaveTimeStamps()
	{
		for (int i = 0; i < 4; i++)
		{
            PlayerPrefs.SetInt("Timestamp" + i, timestamps[i]);
		}
	}

	private void LoadTimestamps()
	{
		for (int i = 0; i < 4; i++)
		{
            timestamps[i] = PlayerPrefs.GetInt("Timestamp" + i);
            if (timestamps[i] == 0)
            {
                timestamps[i] = ConvertToTimestamp(DateTime.Now);
                PlayerPrefs.SetInt("Timestamp" + i, timestamps[i]);
				Debug.LogWarning("Save timestamp: " + timestamps[i]);
            }
        }
	}

    private void UpdateValues()
    {
        for (int i = 0; i < 4; i++)
        {
            int lastTime = ConvertToTimestamp(DateTime.Now) - timestamps[i];
			// The timestamp is kept at most spendSeconds behind now. Without this, an empty meter
			// would build up a deficit that AddPoints would have to pay back before the meter
			// rose.
			if (lastTime > spendSeconds[i])
			{
				timestamps[i] = ConvertToTimestamp(DateTime.Now) - spendSeconds[i];
			}

            // For example, spendSeconds 2000 with 500 s elapsed gives 75%, which shows
            // colorSprites[0]. Values below 5 snap to 0.
            values[i] = ((float)spendSeconds[i] - lastTime) / spendSeconds[i] * 100f;
            values[i] = values[i] < 5 ? 0 : values[i] > 100 ? 100 : values[i];
            colorCircles[i].sprite = values[i] < 25 ? colorSprites[2] : values[i] < 60 ? colorSprites[1] : colorSprites[0];
        }
		UpdateSizes();
    }

    private void UpdateSizes()
    {
        for (int i = 0; i < 4; i++)
        {
            // The fill image grows as the meter empties, because fillAmount is set to the drained
            // fraction.
            circleFills[i].fillAmount = 1f - values[i] / 100f;
        }
    }

	private int ConvertToTimestamp(DateTime value)
	{
		TimeSpan elapsedTime = value.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		return (int)elapsedTime.TotalSeconds;
	}
}

using UnityEngine;

/// <summary>
/// Shared cooldown of the rewarded ads, in seconds.
/// </summary>
public class Timers : MonoBehaviour {

    public static Timers Instance;

    public float adsTimer;

    /// <summary>
    /// What is left as minutes:seconds, seconds rounded up: 35 s gives "0:35", 90.2 s gives "1:31".
    /// </summary>
    public string TimerText
    {
        get
        {
            int left = (int)System.Math.Ceiling(adsTimer > 0f ? adsTimer : 0f);
            return string.Format("{0}:{1:00}", left / 60, left % 60);
        }
    }

    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        if (adsTimer > 0f)
        {
            adsTimer -= Time.deltaTime;
            if (adsTimer < 0f)
            {
                adsTimer = 0f;
            }
        }
    }
}

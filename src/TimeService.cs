/*
 * The kitchen's in-game clock. Game time runs MinutesPerSecond game minutes per second of scaled
 * time from StartHour; each new game minute raises NextMinute.
 */
using System;
using System.Collections;
using UnityEngine;

public class TimeService : ITimeService
{
    public const int StartHour = 8;
    public const float MinutesPerSecond = 1f;

    private event Action<ITimeService> NextMinute;

    public float Minutes { get; private set; } = StartHour * 60;

    public IEnumerator Run()
    {
        while (true)
        {
            yield return null;
            int minute = Mathf.FloorToInt(Minutes);
            Minutes += Time.deltaTime * MinutesPerSecond;
            if (Mathf.FloorToInt(Minutes) != minute)
                NextMinute?.Invoke(this);
        }
    }

    public void Register(TimeEventType eventType, Action<ITimeService> handler)
    {
        NextMinute += handler;
    }

    public void Unregister(TimeEventType eventType, Action<ITimeService> handler)
    {
        NextMinute -= handler;
    }

    public string GetHourMinuteString()
    {
        int minutes = Mathf.FloorToInt(Minutes);
        return $"{minutes / 60 % 24:D2}:{minutes % 60:D2}";
    }
}

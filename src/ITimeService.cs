/*
 * The kitchen's in-game clock.
 */
using System;

/// <summary>
/// Handlers subscribe per event type and receive the clock; GetHourMinuteString formats the time.
/// </summary>
public interface ITimeService
{
    void Register(TimeEventType eventType, Action<ITimeService> handler);

    void Unregister(TimeEventType eventType, Action<ITimeService> handler);

    string GetHourMinuteString();
}

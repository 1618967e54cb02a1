/*
 * Holds the server's event list and answers lookups by event code, including whether an event is
 * running now or starts later. Each successful load replaces the whole list.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

public class EventsManager : MonoSingleton<EventsManager>
{
    public Action OnEventLoaded;
    public Action OnEventUpdated;

    private GameEventData[] events = new GameEventData[0];
    private bool isLoaded;

    /// <summary>
    /// Reads the server's events: the first read raises OnEventLoaded, later ones OnEventUpdated.
    /// With no answer from the server the events held stay.
    /// </summary>
    public void LoadEvents()
    {
        string response = GameServer.GetEvents();
        if (response == null)
        {
            return;
        }
        events = JsonConvert.DeserializeObject<GameEventData[]>(response);
        // The handler is chosen before isLoaded is set, so only the first successful load raises
        // OnEventLoaded.
        Action handler = isLoaded ? OnEventUpdated : OnEventLoaded;
        isLoaded = true;
        if (handler != null)
        {
            handler();
        }
    }

    public GameEventData GetEventByEventCode(string eventCode)
    {
        // Returns the first event with that code, or null when none matches.
        return Array.Find(events, e => e.eventCode == eventCode);
    }

    public bool CheckIsEventActive(string eventCode, bool logIfMissing = true)
    {
        GameEventData eventData = GetEventByEventCode(eventCode);
        if (eventData == null)
        {
            if (logIfMissing)
            {
                DebugEx.EditorLogWarningFormat("No event {0}", eventCode);
            }
            return false;
        }
        // The window is half-open: the event is active from startTime up to, but not at, endTime.
        return eventData.startTime <= DateTime.UtcNow && DateTime.UtcNow < eventData.endTime;
    }

    public bool CheckIsEventFromTheFuture(string eventCode)
    {
        GameEventData eventData = GetEventByEventCode(eventCode);
        return eventData != null && DateTime.UtcNow < eventData.startTime;
    }
}

/*
 * A server event read from JSON: its code, id, start and end times, and a data string.
 */
using System;

public class GameEventData
{
    public string eventCode;
    public string id;
    public DateTime startTime;
    public DateTime endTime;
    public string serverEventDataString;
}

/*
 * Plain serializable record pairing a text with a duration, a start time and an active flag.
 */
using System;

[Serializable]
public class Message
{
    public string text;
    public double duration;
    public bool active;
    public double startTime;
}

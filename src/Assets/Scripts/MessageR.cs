/*
 * Serializable data holder for a timed message: its text, duration, active flag and start time.
 */
using System;

[Serializable]
public class MessageR
{
	public string text;
	public double duration;
	public bool active;
	public double startTime;

	public MessageR()
	{
	}
}

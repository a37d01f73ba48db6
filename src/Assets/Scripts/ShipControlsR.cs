/*
 * Serializable data holder that carries two double control values, thrust and steer.
 */
using System;

[Serializable]
public class ShipControlsR
{
	public double thrust;
	public double steer;

	public ShipControlsR()
	{
	}
}

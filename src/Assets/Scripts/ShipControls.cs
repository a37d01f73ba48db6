/*
 * Serializable pair of thrust and steer values kept as doubles.
 */
using System;

[Serializable]
public class ShipControls
{
    public double thrust;
    public double steer;
}

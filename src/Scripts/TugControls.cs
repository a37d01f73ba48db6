/*
 * Serializable plain holder of two double values, thrust and steer, with no behavior.
 */
using System;

[Serializable]
public class TugControls
{
    public double thrust;

    public double steer;
}

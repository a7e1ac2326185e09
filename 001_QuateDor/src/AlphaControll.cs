/*
 * Serializable alpha pair: 0.5 while idle, 1 while pressed.
 */
using System;

[Serializable]
public class AlphaControll
{
    public float idleAlpha = 0.5f;
    public float pressedAlpha = 1f;
}

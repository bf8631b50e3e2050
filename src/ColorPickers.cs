/*
 * UnityEvent types carrying a Color or three floats; only ColorChangedEvent is Serializable.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable]
public class ColorChangedEvent : UnityEvent<Color> { }
public class HSVChangedEvent : UnityEvent<float, float, float> { }

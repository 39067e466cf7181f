/*
 * Concrete UnityEvent with a float argument, serializable so the Inspector can show it.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityFloatEvent : UnityEvent<float>{}

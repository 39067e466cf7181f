/*
 * Concrete UnityEvent with a string argument, serializable so the Inspector can show it.
 */
using System;
using UnityEngine.Events;

[Serializable]
public class UnityStringEvent : UnityEvent<string>{}

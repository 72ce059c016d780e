/*
 * Declares a controls-mapping component's settings and state, plus generic event-argument classes
 * that carry one or two read-only values set at construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
public class ControlsMapping : Models.GameStatusListenerMonoBehaviour
{
	/// <summary>
	/// Static, so one flag is shared by every instance.
	/// </summary>
	public static bool mapping = false;

	private GameObject prefabButton;

	public tk2dTextMesh mapInfo;

	public InputManager IM;

	public int StartKeysToDisplay;

	public int MaxKeysToDisplay = 8;

	private float heightDif = -0.15f;

	private static GameObject[] allKeys;

	private GameObject resetButton;

	public string[] LocalizationStrings;

	public bool SpawnResetButton;

	private List<GameObject> myButtons;

	public static int rebindingIndex;
}
public class EventArgs<T> : EventArgs
{
	private T m_value;

	public T Value => m_value;

	public EventArgs(T value)
	{
		m_value = value;
	}
}
/// <summary>
/// Value is stored by the base constructor, and this class adds only Value2.
/// </summary>
public class EventArgs<T, U> : EventArgs<T>
{
	private U m_value2;

	public U Value2 => m_value2;

	public EventArgs(T value, U value2)
		: base(value)
	{
		m_value2 = value2;
	}
}

/*
 * Serializable map from ScreenType to lists of game objects, so each screen type can have its own
 * object sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScreenOrientationGameObjects : SerializableDictionary<ScreenType, GameObjectsList>
{}

[Serializable]
public class GameObjectsList
{
	public List<GameObject> GameObjects;
	public List<GameObject> GameObjectsForSetActive;

	public GameObject lollipopBlocker;
	public GameObject lollipopXBlocker;
}

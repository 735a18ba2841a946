/*
 * Holds a grid position together with a width and height.
 */
using UnityEngine;
using Assets.Scripts.Gameplay;

public class Bear {

    public Position Position { get; set; }

    public int Width { get; set; }
    public int Height { get; set; }
}

/*
 * An asset singleton holding shared window part prefabs: the avatar, gold panel, two leaderboard
 * layouts and minimap.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WindowsStuffPrefabs", menuName = "Taldador/WindowsStuffPrefabs", order = 0)]
public class WindowsStuffPrefabs : SOSingleton<WindowsStuffPrefabs>
{
    public GameObject avatar;

    public GameObject goldPanel;

    public GameObject leaderBoardVertical;

    public GameObject leaderBoardHorizontal;

    public GameObject minimap;
}

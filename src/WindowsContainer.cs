using UnityEngine;

/// <summary>
/// The windows canvas of the scene: WindowController puts every window under it. Also hands out
/// the shared prefabs placed inside windows (WindowsStuffPrefabs).
/// </summary>
public class WindowsContainer : SingleScript<WindowsContainer>
{
    public GameObject minimap
    {
        get { return WindowsStuffPrefabs.I.minimap; }
    }

    public GameObject leaderBoardHorizontal
    {
        get { return WindowsStuffPrefabs.I.leaderBoardHorizontal; }
    }

    public GameObject leaderBoardVertical
    {
        get { return WindowsStuffPrefabs.I.leaderBoardVertical; }
    }

    private void Awake()
    {
        InitInstance(false);
    }
}

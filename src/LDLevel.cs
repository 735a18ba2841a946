using Assets.Scripts.Gameplay.Models;
using UnityEngine;

/// <summary>
/// The level being edited: the field gives the level and pathway texts, while the goal and option
/// texts are kept as they were loaded and written back unchanged on save.
/// </summary>
public class LDLevel : SingleScript<LDLevel>
{
    [SerializeField] private LDField field;

    private string goal = string.Empty;
    private string options = string.Empty;

    private void Awake()
    {
        InitInstance(false);
    }

    public LevelModel GetCurrentLevelModel()
    {
        string pathways;
        string level;
        field.GetPathwaysAndLevelDescriptions(out pathways, out level);

        return new LevelModel
        {
            Level = level,
            Pathways = pathways,
            Goal = goal,
            Options = options
        };
    }

    public void SetCurrentLevelModel(LevelModel levelModel)
    {
        goal = levelModel.Goal ?? string.Empty;
        options = levelModel.Options ?? string.Empty;
        field.SetByPathwaysAndLevelDescriptions(levelModel.Pathways ?? string.Empty, levelModel.Level ?? string.Empty);
    }
}

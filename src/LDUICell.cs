/*
 * Editor cell view: each method writes one piece of cell data to its own serialized label or shows
 * or hides one mark, so callers can refresh parts separately. A null input clears its label.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What an editor cell shows: its layers, pathway direction, generator, portal, goal and rope
/// marks, camera corner number, and whether it is enabled. Each call redraws only its own part.
/// </summary>
public class LDUICell : MonoBehaviour
{
    [SerializeField] private Text cellsLabel;
    [SerializeField] private Text directionLabel;
    [SerializeField] private Text generatorLabel;
    [SerializeField] private Text portalLabel;
    [SerializeField] private Text cameraCornerLabel;
    [SerializeField] private GameObject goalMark;
    [SerializeField] private GameObject ropeMark;
    [SerializeField] private GameObject disabledMark;

    public void VisualizeCells(List<CellType> cellTypes)
    {
        // Cell types are shown by their enum names separated by spaces; an empty list gives an
        // empty label.
        cellsLabel.text = string.Join(" ", cellTypes.Select(x => x.ToString()).ToArray());
    }

    public void VisualizeGenerator(BaseGeneratorInfo generatorInfo)
    {
        if (generatorInfo == null)
        {
            generatorLabel.text = string.Empty;
            return;
        }

        // Example: an enabled special generator with a 30 percent chance shows "G", its type and
        // "30%"; a disabled ordinary generator shows only "G-".
        generatorLabel.text = (generatorInfo.GeneratorEnabled ? "G" : "G-") +
                              (generatorInfo.GeneratorType.IsSpecial() ? " " + generatorInfo.GeneratorType + " " + generatorInfo.GenerateBonusChancePercents + "%" : string.Empty);
    }

    public void VisualizePortal(PathwayPortal portal)
    {
        // The portal's short type string followed by its number.
        portalLabel.text = portal == null ? string.Empty : portal.Type.ToShortString() + portal.Number;
    }

    public void ApplyDirection(Direction? direction)
    {
        directionLabel.text = direction == null ? string.Empty : direction.Value.ToString();
    }

    public void SetGoal(bool isGoal)
    {
        goalMark.SetActive(isGoal);
    }

    public void SetRope(bool hasRope)
    {
        ropeMark.SetActive(hasRope);
    }

    public void SetCellEnabled(bool isEnabled)
    {
        // The mark is shown when the cell is disabled, hence the negation.
        disabledMark.SetActive(!isEnabled);
    }

    public void SetCameraCorner(int? cameraCornerNumber)
    {
        cameraCornerLabel.text = cameraCornerNumber == null ? string.Empty : cameraCornerNumber.Value.ToString();
    }
}

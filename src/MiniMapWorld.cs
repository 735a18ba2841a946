/*
 * World tile on the mini-map. SetUp shows the stars collected out of three per level, and shows
 * exactly one of the opened or closed objects.
 */
using TMPro;
using UnityEngine;

public class MiniMapWorld : MonoBehaviour
{
    private RectTransform rectTransform;

    [SerializeField] private TextMeshProUGUI stars;
    [SerializeField] private GameObject opened;
    [SerializeField] private GameObject closed;

    #region Properties

    public RectTransform RectTransform
    {
        get
        {
            if (rectTransform == null)
            {
                rectTransform = transform as RectTransform;
            }
            return rectTransform;
        }
    }

    #endregion

    public void SetUp(bool isOpened, int starsAmount, int world)
    {
        // Example: 20 levels and 37 stars → "37/60".
        stars.text = (starsAmount + "/" + AdventureSceneConfig.Instance.GetWorldByWorldIndex(world).LevelsCount * 3);
        opened.SetActive(isOpened);
        closed.SetActive(!isOpened);
    }


}

/*
 * A toggle for one start booster on a pre-game window: it shows a locked view, a selected icon,
 * the owned count or a buy button, and it mirrors its selection into the static list in
 * StartBoosters. Init reads lock and selection state and then draws the view. ChangeState is the
 * button callback that toggles selection, or opens the booster window when none are owned. Each
 * change of IsSelected writes to the shared list before the view is redrawn.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartBooster : MonoBehaviour
{
    [SerializeField]
    private BoosterType targetBooster;

    [SerializeField]
    private GameObject buyButton;

    [SerializeField]
    private TMPro.TextMeshProUGUI countLabel;

    [SerializeField]
    private GameObject selectedIcon;

    [SerializeField]
    private GameObject lockedView;

    [SerializeField]
    private GameObject unlockedView;

    [SerializeField]
    private Button selectButton;

    private bool isSelected;

    private bool isLocked;

    private PopupType rootWindow;

    public BoosterType TargetBooster
    {
        get { return targetBooster; }
    }

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }

        // Setting the property goes through StartBoosters.SetBoosterSelected, so the static
        // selection list and this view stay in step.
        private set
        {
            StartBoosters.SetBoosterSelected(TargetBooster, value);
            isSelected = value;
            UpdateUI();
        }
    }

    public void Init(PopupType rootWindow, bool selected)
    {
        isLocked = BoostersInfo.IsLocked(targetBooster);
        // The field is set directly rather than through IsSelected, so initialising does not write
        // back into the shared selection list.
        isSelected = selected;
        UpdateUI();
        this.rootWindow = rootWindow;
    }

    [UICallback]
    public void BuyButtonClicked()
    {
        // Opens the booster window on top of rootWindow, which is only set by Init, so Init must
        // run before this callback.
        SSingleton<WindowController>.I.OpenWindowInSequence(PopupType.Booster, rootWindow,
            new BoosterWindow.BoosterWindowParam
            {
                TargetBoosterType = targetBooster, IsSuggester = false
            }, 0f);
    }

    [UICallback]
    public void ChangeState()
    {
        // A locked booster ignores clicks; UpdateUI also disables selectButton in this state.
        if (isLocked)
        {
            return;
        }

        int hasBoosters = PlayerProfile.GetBoostersAmount(targetBooster);
        // With none owned, a selected state is cleared and logged, and an unselected one opens the
        // purchase window instead of toggling.
        if (hasBoosters <= 0)
        {
            if (IsSelected)
            {
                IsSelected = false;
                Debug.LogError("Showing no boosters as selected, how did it appear ?");
            }
            else
            {
                BuyButtonClicked();
            }

            return;
        }

        IsSelected = !IsSelected;
    }

    private void UpdateUI()
    {
        // The locked and unlocked views are always opposite, and nothing below runs while locked.
        lockedView.SetActive(isLocked);
        unlockedView.SetActive(!isLocked);
        selectButton.enabled = !isLocked;

        if (isLocked)
        {
            return;
        }

        if (IsSelected)
        {
            selectedIcon.SetActive(true);
            countLabel.gameObject.SetActive(false);
            buyButton.gameObject.SetActive(false);
        }
        else
        {
            selectedIcon.SetActive(false);
            // Unselected: if the player owns 3, the label shows "3" and the buy button hides; with
            // 0 the label hides and the buy button shows.
            int hasBoosters = PlayerProfile.GetBoostersAmount(targetBooster);
            bool hasAnyBoosters = hasBoosters > 0;
            countLabel.gameObject.SetActive(hasAnyBoosters);

            buyButton.SetActive(!hasAnyBoosters);
            if (hasAnyBoosters)
            {
                countLabel.text = hasBoosters.ToString();
            }
        }
    }
}

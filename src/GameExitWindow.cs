/// <summary>
/// A short out-of-moves notice. On open it stops the game theme and plays a sound, and 1.5 seconds
/// later it closes itself. Once closed, it turns input back on, sets map parameters with no next
/// level and no no-lives window, and tells the board to finish the game.
/// </summary>
public class GameExitWindow : BaseWindow
{
    float TimeExit = 1.5f;

    #region implemented abstract members of BaseWindow

    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        SoundController.StopMusic(AudioClipName.game_theme, true);
        SoundController.PlaySound(AudioClipName.no_moves_wnd_show);
        RunDeferred(TimeExit, Exit);
    }

    public override void Purge()
    {
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
    }

    #endregion

    void Exit()
    {
        instance.CloseWindow(() =>
        {
            SetInputActive(true);

            MapManager.SetParameters(false, false, BuyHelpersSuggester.GoldPackSuggesterCanBeOpened(false));

            Board.instance.FinishGame();
        }
        , BUTTON_ACTION_DELAY);
    }
}

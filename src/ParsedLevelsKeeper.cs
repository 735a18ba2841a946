/*
 * Caches per-level GameInfoState and LevelModel objects by level number and rebuilds the cache on
 * a background thread. UpdateLevels only sets a flag. The next LateUpdate reinitializes
 * AdventureSceneConfig, aborts any running worker, and starts a new one. That worker clears both
 * dictionaries and passes every level index through GameInfoStateProvider and
 * GameInfoStateValidator. The save methods lock while writing.
 */
using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Models;
using Threading = System.Threading;

public class ParsedLevelsKeeper : SSingleton<ParsedLevelsKeeper> {
	public static readonly string ThreadName = "ParsedLevelsKeeper";

	Dictionary<int, GameInfoState> gameInfoStates = new Dictionary<int, GameInfoState>();
	Dictionary<int, LevelModel> levelModels = new Dictionary<int, LevelModel>();

    bool updateRequired;
	Threading.Thread updateThread;
	readonly object locker = new object();

	/// <summary>
	/// Calls Reset on the stored instance before returning it. Returns null for a level with no
	/// cached entry.
	/// </summary>
	public GameInfoState GetGameInfoState(int levelNum) {
		if (gameInfoStates.ContainsKey(levelNum)) {
			var gameInfo = gameInfoStates[levelNum];
			gameInfo.Reset();
			return gameInfo;
		}

		return null;
	}

	public void SaveGameInfoState(int levelNum, GameInfoState info) {
		lock (locker) {
			gameInfoStates[levelNum] = info;
		}
	}

	public LevelModel GetLevelModel(int levelNum) {
		return levelModels.ContainsKey(levelNum) ? levelModels[levelNum] : null;
	}
	public void SaveLevelModel(int levelNum, LevelModel info) {
		lock (locker) {
			levelModels[levelNum] = info;
		}
	}



 
	/// <summary>
	/// Deferring the work to LateUpdate means several calls in one frame start only one rebuild,
	/// and the thread is started from the frame loop.
	/// </summary>
	public void UpdateLevels() {
        updateRequired = true;
    }

    void LateUpdate() {
        if ( updateRequired ) {
            updateRequired = false;
			AdventureSceneConfig.InitInstance ();

			if (updateThread != null) {
				updateThread.Abort ();
			}
			updateThread = new Threading.Thread (Thread_UpdateLevels);
			updateThread.Name = ThreadName;
			updateThread.Start ();
        }
    }

    protected void Thread_UpdateLevels() {
		// Fresh dictionaries drop every entry cached before the rebuild.
		gameInfoStates = new Dictionary<int, GameInfoState>();
		levelModels = new Dictionary<int, LevelModel>();

		var levels = AdventureSceneConfig.Instance.GetLevelsAmount();
		for (var i = 0; i < levels; ++i) {
			// Checked between levels so an aborted worker stops early. Sleep(0) yields the
			// processor after each level.
			var state = Threading.Thread.CurrentThread.ThreadState;
			if (state == Threading.ThreadState.Aborted) {
				return; //this thread already aborted
			}

			var gameInfo = GameInfoStateProvider.Provide(i);

			new GameInfoStateValidator().Validate(gameInfo);
			Threading.Thread.Sleep(0);
		}
    }
}

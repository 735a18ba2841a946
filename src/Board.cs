/*
 * Runs the match-three playfield. It builds cells, items, generators and goal objects from level
 * data, converts between screen, world, board and grid positions, and drives play frame by frame.
 * Update settles arrived items into cells, pulls items along high- and low-priority cell links,
 * feeds generators and checks queued or full matches, while LateUpdate refreshes goal UI, applies
 * queued water rises and locks touch while items move. Touch handlers turn drags and taps into
 * Swap or booster use. EndOfTurn and FinishGameCoroutine then decide between reshuffling, moving
 * the camera and ending the level. The flags swappingItemsNow, _shufflingNow and _fieldLoaded gate
 * Update and cell bookkeeping, so they must be cleared after each swap or shuffle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanmevio.Taldador.Container;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using Assets.Scripts.Gameplay.Models;
using Assets.Scripts.Gameplay.SwapMatchingStrategy;
using UnityEngine;


//! Main playfield class. Manages all the local game objects.
/*!
This class is compatented in a such that way
	- wraps global 2d space (camerea) into local space (grid).
	
*/
public partial class Board : SingleScript<Board>
{
	/// <summary>
	/// Static switch read only at the end of InitBoard: when true, the level start is recorded in
	/// levelProgressInfo, reported with a one-based level number, and InitiedEvent is raised.
	/// </summary>
	public static bool FromEntrypoint = false;

	/// <summary>
	/// Reused as the respawn delay for special items, the opening delay passed to every window, the
	/// default gap in DelayedListAction and the row gap of the water item animation.
	/// </summary>
	const float RESPAWN_ITEM_DELAY_SECONDS = 0.1f;
	/// <summary>
	/// Time an item stays hidden but registered after DestroyItem before DeleteItem really removes
	/// it.
	/// </summary>
	const float MIN_DELAY_TO_DESTROY_ITEM_SECONDS = 0.2f;
	/// <summary>
	/// Idle seconds before the suggestion timer fires and SuggestionTimerFiredEventHandler shows a
	/// hint; every StopSuggestedMatch(true) restarts this countdown.
	/// </summary>
	const float SUGGESTION_DELAY = 4f;
	/// <summary>
	/// Default travel time of MoveEffect; GenerateItems also compares Random.value against this
	/// 0.3, so a bottle is forced about three times in ten when none is visible.
	/// </summary>
	const float ITEM_MOVE_EFFECT_DEFAULT_TIME = 0.3f;
	const float KNITED_BOOM_ACTIVATION_DELAY = 1f;
	/// <summary>
	/// Seconds FinishGameCoroutine waits after KnitedBoomEffect before starting Crusher.Crush.
	/// </summary>
	const float KNITED_BOOM_LENGTH = 2.35f;
	const float TOUCH_DURATION_TO_OPEN_CELL_DESCRIPTION_WINDOW = 3f;

	public event Action<int> InitiedEvent;
	public event Action ItemsSuccessfullySwappedEvent;
	public event Action WrongSwappedItemsEvent;
	public event Action<BoosterType> LollypopBoosterWasUsedEvent;
	public event Action<BoosterType> BoosterActivatedEvent;
	public event Action<Item> SpecialItemCreatedEvent;
	public event Action ResetedEvent;
	public event Action ShuffledEvent;
	public event Action CellsReassociatedEvent;
	public event Action<SpecialItemType> SpecialItemTypeRespawnedEvent;
	public event Action<int> ItemsMatchedEvent;//!< Event fires when items match (param is a matches in a row)
	/// <summary>
	/// Raised by EndOfTurn before the finish check, and only when a move was spent since the
	/// previous end of turn and the player has made a first move or used a booster.
	/// </summary>
	public event Action GoingEndTurn;
	/// <summary>
	/// Raised at the very end of EndOfTurn, after MovesInARow is reset, and again only when a move
	/// was spent.
	/// </summary>
	public event Action TurnEnded;
	
	/// <summary>
	/// Baked and cleared around each fade in PlayBoardAlpha, together with _boardAlphaController
	/// below.
	/// </summary>
	[UnityEngine.SerializeField] AlphaChangeableSpriteRenderers _boardSpriteRenderers;
	[UnityEngine.SerializeField] AlphaController _boardAlphaController;
	Transform _boardRoot;
	/// <summary>
	/// False while InitBoard tears down and rebuilds the level; ShouldCheckUpdate then keeps Update
	/// from touching the half-built collections.
	/// </summary>
	bool _fieldLoaded;
	bool _gameFinished;
	/// <summary>
	/// Request for another full match check. DeleteItem, ActivateCurrentBoost and an unfinished
	/// EndOfTurn set it. Update honours it only when the camera is still and EffectsCreator reports
	/// no live effects, so the end of turn waits for animations.
	/// </summary>
	bool _shouldCheckEOT;
	/// <summary>
	/// True from the start of Shuffle until its recolour animation ends. It pauses Update and makes
	/// SetItemForCell and RemoveItemFromCell ignore non-forced calls.
	/// </summary>
	bool _shufflingNow;
	/// <summary>
	/// Set by the first Swipe or booster use. Until then CheckFinishGame always answers NotFinished
	/// and GoingEndTurn is not raised, so a level cannot end before the player acts.
	/// </summary>
	bool _firstTurnSkipped;
	/// <summary>
	/// Set by SetItemForCell when the goal is a LiftBubblesGoal; LateUpdate consumes it with one
	/// goal UI check.
	/// </summary>
	bool _shouldCheckBubblesGoal;
	/// <summary>
	/// These three fields queue a water rise: the public RiseWaterLevel adds rows here, and
	/// LateUpdate applies the total once through the parameterless overload, then zeroes it.
	/// </summary>
	bool _shouldRiseWaterLevel;
	int _addWaterLevel;
	bool _callSoundIfWaterAchievedMaxLevel;

	/// <summary>
	/// While this mover is moving, CanTouch reads false, Update skips matching and CheckFinishGame
	/// defers its verdict.
	/// </summary>
	private GameCameraMover gameCameraMover;
	public Camera BoardCamera, UICamera;

	public Transform CellsRoot, ItemsRoot, GoalsRoot, GeneratorsMasksRoot;
	public Item GameItem;
	public Cell GameCell;
	public Goal GameGoal;
	[SerializeField] RopesCreator ropesCreator;
	[SerializeField] GameObject generatorMaskPrefab;

	[SerializeField] UIMatchSuggestor uiMatchSuggestor;
	/// <summary>
	/// Timer component taken from this game object in Awake; its fire event plays a hint.
	/// </summary>
	private Timer suggestionTimer;

	/// <summary>
	/// Colours new items may take. AddNewItemType extends it for one turn, and EndOfTurn removes
	/// those extra colours again.
	/// </summary>
	List<ItemType> PossibleItemTypes { get; set; }

	/// <summary>
	/// Half the board's size in world units. GetBoardCoordinates subtracts them so the grid is
	/// centred on the board's local origin: a board 8 cells wide puts column 0 at -4 cells and
	/// column 7 at +3 cells.
	/// </summary>
	private float _offsetX, _offsetY;
	public bool SuggestionsCanBeStopped { get; set; }//!< For stopping suggestions that will be started by timers

	/// <summary>
	/// The hint kinds handed to the suggestor when the timer fires. Awake starts it with a single
	/// empty-goal entry.
	/// </summary>
	private ISuggestionType[] currentSuggestionType;
	public ISuggestionType[] CurrentSuggestionType {
		private get { return currentSuggestionType; }
		set { currentSuggestionType = value; }
	}
	private int boardHeight, boardWidth;

	//Save parameters . Save the the last parameters on touch began
	public GoalInfo LastGoalInfo;

	public bool wasCellActivatedInCurrentFrame;//!< Restarts on LateUpdate. Detects is any cell has been activated in current frame. Cell goal detector.
	/// <summary>
	/// Set by moving items during a frame; LateUpdate turns CanTouch off if any item moved and then
	/// clears it. Touch comes back through EndOfTurn or a finished swap, not here.
	/// </summary>
	public bool someItemMovedInCurrentFrame;

	/// <summary>
	/// Lazily finds the child named "Board" and caches it; goal-done effects are parented to it.
	/// </summary>
	private Transform pBoardRoot {
		get {
			if (_boardRoot == null) {
				_boardRoot = transform.Find("Board");
			}
			return _boardRoot;
		}
	}

	private MatchThreeGame _game;

	private List<Position> fixedAtStartItems;
	/// <summary>
	/// Every item created by CreateItem or GenerateItem, including items still falling from a
	/// generator; DeleteItem removes entries.
	/// </summary>
	private IList<Item> _items;

	/// <summary>
	/// Cells keyed by global grid Position. Lookups throughout build fresh Position objects, so
	/// they rely on Position equality rather than reference identity.
	/// </summary>
	private Dictionary<Position, Cell> _cells;

	/// <summary>
	/// Dictionary that indicates which item located currently at a cell. This information is distinct from the
	/// information browsable through the <see cref="Cell"/>. This information remains even if an <see cref="Items.Item"/> 
	/// instance is no longer lying on the <see cref="Cell"/>, but destination for <see cref="Items.Item.CurCell"/> instance 
	/// property. See <see cref="SetItemForCell"/> method.
	/// </summary>
	private SerializableDictionary<Cell, Item> _itemsInCells;

	/// <summary>
	/// One entry per bear or honey bear goal object. DeleteBearGoalEffect and
	/// DeleteHoneyBearGoalEffect use Single, so each position must appear exactly once.
	/// </summary>
	private IList<KeyValuePair<Position, Goal>> _goalItems;

	/// <summary>
	/// All generators of the level, plain and special. Entries whose Enabled is false stay listed
	/// and are skipped where it matters.
	/// </summary>
	private IList<Generator> _generators;

	/// <summary>
	/// Every portal end of the level. CreatePortals adds both ends of each pair, and RiseWaterLevel
	/// flips their type and enabled state as water covers them.
	/// </summary>
	private List<PathwayPortal> _portals;

	/// <summary>
	/// The setter drives the looped "lollypop picked" sound: it starts when moving from None to
	/// either lollipop, and stops when going from a lollipop back to None. Switching straight
	/// between the two lollipops leaves it playing.
	/// </summary>
	public BoosterType CurrentBooster { get {return currentBooster;} set {
			if (currentBooster == BoosterType.None) {
				if(value == BoosterType.LollipopBoost || value == BoosterType.LollipopXBoost) {
					SoundController.PlaySound(soundSender, AudioClipName.lollypop_picked, true);
				}
			}
			if (currentBooster == BoosterType.LollipopBoost || currentBooster == BoosterType.LollipopXBoost) {
				if (value == BoosterType.None) {
					SoundController.StopSound(soundSender, AudioClipName.lollypop_picked, true);
				} 
			}
			currentBooster = value;
		} } 
	private BoosterType currentBooster = BoosterType.None;
	public List<Position> PositionToCheckExistingMatches { get { return positionToCheckExistingMatches; } }
	/// <summary>
	/// Filled by AddStabilizedItem as items come to rest, and drained by Update into one partial
	/// CheckExistingMatches call per frame.
	/// </summary>
	private List<Position> positionToCheckExistingMatches = new List<Position>();
	/// <summary>
	/// The live selection highlight. It is created with an endless lifetime, so ItemUnselect must
	/// Deinit it.
	/// </summary>
	private PositionAnchoredEffect itemSelectionEffect;

	/// <summary>
	/// Screen position of the selected item, with Vector2.zero meaning none. TouchEndHandler uses
	/// it as the start of a tap-to-swap, so tapping a neighbour of a selected item swaps them.
	/// </summary>
	private Vector2 selectedItemPosition;

	public bool HasPortals {
		get { return _portals.Count != 0; }
	}

	public bool  GameFinished {
		get { return _gameFinished; }
	}


	[HideInInspector]
	public LevelFinishedInfo levelProgressInfo;
	/// <summary>
	/// Number of rows covered by water, counted from the bottom row. It only grows, and
	/// RiseWaterLevel stops once it equals the row count.
	/// </summary>
	private int waterLevel;
	/// <summary>
	/// Row boundary for OnOneSide. At -1 every row is at or above it, so all cells count as one
	/// side until water first rises.
	/// </summary>
	private int nextWaterLevel = -1; //row on which the camera should stop so water would be renewed
	
	public bool CrushingNow {
		get { return crushingNow; }
	}

	public GameInfoState curGameInfoState { get; private set; }
	private bool waterItemsVisualizing;
	private int waterBubblesCount;
	private List<BaseEffect> waterBubblesEffects = new List<BaseEffect>();

	/// <summary>
	/// Can be a little messy
	/// </summary>
	public bool ButterfliesBoostEnabled { get; set; }
	
	/// <summary>
	/// Set by MatchMatchesNextFrame. On the next still-camera Update it triggers a full match check
	/// and discards the queued positions, because the full check covers them.
	/// </summary>
	private bool shouldMatchMatchesNextFrame;

	/// <summary>
	/// Keeps FinishGame to one running coroutine; while set, GenerateItems makes every new item
	/// plain.
	/// </summary>
	bool finishingInProgress;

	/// <summary>
	/// Key object for sounds this board starts and later stops, so the stop targets the same
	/// playback.
	/// </summary>
	object soundSender = new object();

	private IShufflingStrategy shufflingStrategy = UsualShufflingStrategy.Instance;

	public bool TutorialBlocksTouch { get; set; }

	private bool _canTouch = true;
	/// <summary>
	/// Touch is allowed only when the stored flag is on, the camera is still and no tutorial blocks
	/// it, so setting true does not guarantee a true read.
	/// </summary>
	public bool CanTouch {
		get {return _canTouch && !gameCameraMover.IsMoving && !TutorialBlocksTouch;}
		set {_canTouch = value;}
	}

	private bool _canAnimateCantSwipe;
	public bool CanAnimateCantSwipe{
		get {return _canAnimateCantSwipe; }
		set { _canAnimateCantSwipe = value; }
	}

	/// <summary>
	/// When false, PlaySuggestedMatch does nothing. Camera tours and the end of the game switch it
	/// off; ActivateBoost and Restart switch it back on.
	/// </summary>
	private bool showSuggestions;

	public bool BoosterTutorialEnabled { get; set; }

	/// <summary>
	/// Persist after each <see cref="Restart"/> call
	/// </summary>
	public Selector Selector { get; private set; }

	public CellsDrawer CellsDrawer { get; private set; }

	public MatchThreeGame Game {
		get { return _game; }
	}
	public IGoal Goal {
		get { return _game.goal; }
	}

	/// <summary>
	/// The one and only GameBoard entrypoint for whole app. The param sets one and only time after
	/// 1) on first <see cref="Awake"/> or 2) after each <see cref="Restart"/> call if the player touches the "retry" option
	/// "in between" the <see cref="FindGoalsWindow"/>.
	/// </summary>
	public GameBoardAbstraction BoardAbstraction {
		get { return _game.gameBoard; }
	}

	/// <summary>
	/// Negative values are logged and dropped without changing the count. Otherwise the GUI is
	/// updated first and then the field is stored.
	/// </summary>
	public int MovesLeft {
		get { return movesLeft; }
		set { 
			if (value < 0) {
				Debug.LogError("Move left incorrect value : " + value);
				return;
			}
			SingleScript<SceneGuiGame>.Instance.SetMoves(value);
			movesLeft = value;
		}
	}
	private int movesDone;
	private int movesLeft;
	/// <summary>
	/// Moves count at the last end of turn. InitBoard sets it equal to MovesLeft, and EndOfTurn
	/// treats any difference as a spent move.
	/// </summary>
	private int lastMovesLeft = -1;

	/// <summary>
	/// Cascade counter. CheckExistingMatches raises ItemsMatchedEvent with the current value and
	/// then increments it, so the first match of a turn reports 0; EndOfTurn shows a message from
	/// it and resets it.
	/// </summary>
	public int MovesInARow;

	public List<Position> SwappedItems { get { return swappedItems; } }
	public int WaterLevel { get { return waterLevel; } }

	public TimerBombsManager TimerBombsManager { get { return timerBombsManager; } }

	private int turnsWithoutTimerBombs = 0;

	private TimerBombsManager timerBombsManager;

	/// <summary>
	/// The two global positions of the latest player swap, in swipe order, kept after the swap for
	/// other code to read.
	/// </summary>
	private List<Position> swappedItems = new List<Position>();

	/// <summary>
	/// Use it if needed later.
	/// </summary>
	public bool isAddMovesAdWatched;

	/// <summary>
	/// True while a swap animates. It pauses Update and makes SetItemForCell ignore non-forced
	/// writes, so falling items cannot claim the two swapping cells.
	/// </summary>
	private bool swappingItemsNow;

	/// <summary>
	/// Colours added by AddNewItemType during the current turn; EndOfTurn removes them from
	/// PossibleItemTypes and clears this list.
	/// </summary>
	private List<ItemType> addedTypes = new List<ItemType>();

	private bool crushingNow = false;

	/// <summary>
	/// Bomb activations collected through AddBombsActivation, sent as achievements and zeroed at
	/// each end of turn.
	/// </summary>
	private int lineBombsActivated = 0;
	private int squareBombsActivated = 0;

	/// <summary>
	/// Makes ShowGoalWindowAtStart open the goals window once per level; Restart clears it.
	/// </summary>
	private bool _showGoalWindowAtStartComplete;

	/// <summary>
	/// For each flow direction, the two diagonals a low-priority fall may use. Items flowing down
	/// can also slide down-left or down-right into a cell whose straight-above source cannot feed
	/// it. The previous-cell lookup uses the inverse of each diagonal.
	/// </summary>
	private Dictionary<Direction, ExtendedDirection[]> lowPriorityDirectionsByDirection = new Dictionary<Direction, ExtendedDirection[]> { 
		{Direction.Left, new ExtendedDirection[] { ExtendedDirection.LeftDown, ExtendedDirection.LeftUp }},
		{Direction.Right, new ExtendedDirection[] { ExtendedDirection.RightDown, ExtendedDirection.RightUp }},
		{Direction.Up,new ExtendedDirection[] { ExtendedDirection.RightUp, ExtendedDirection.LeftUp }},
		{Direction.Down, new ExtendedDirection[] { ExtendedDirection.RightDown, ExtendedDirection.LeftDown }},
	};

	public bool ChocolateAppeared;
	public bool IsChocolateAppearing;

	/// <summary>
	/// Result kept by WinGame until the goals window hides and HideFindGoalsWindowEventHandler
	/// opens the result window.
	/// </summary>
	private GameResult tempResult;

	private List<Item> activatingBombsSecondTime = new List<Item>();

	/// <summary>
	/// The result of the finishing game, kept so GameOver can report it and open the result window
	/// after the game-over visual.
	/// </summary>
	private GameResult tmpGameResult;

	/// <summary>
	/// Per-touch state: where the touch began, whether a drag already swiped, and whether a cell
	/// description window swallowed the touch.
	/// </summary>
	private Vector2 mStartPosition;
	private bool swiped;
	private float curTouchDuration;
	private bool cellDescriptionWindowOpened;


	/// <summary>
	/// The order here matters. The suggestion timer is fetched before InitBoard because InitBoard
	/// starts it, and the camera mover must exist before anything reads CanTouch.
	/// </summary>
	private void Awake()
	{
		CellsDrawer = new CellsDrawer();
		CanAnimateCantSwipe = true;
		SuggestionsCanBeStopped = true;
		gameCameraMover = BoardCamera.GetComponent<GameCameraMover>();
		InitInstance();

		suggestionTimer = gameObject.GetComponent<Timer>();
		suggestionTimer.OnTimerFiredEvent += SuggestionTimerFiredEventHandler;

		showSuggestions = true;

		InitBoard();
		DecreaseEnergy();

		// The last played level is saved one higher than CurrentLevel, the same offset the start
		// and finish reports use.
		SaveManager.SaveLastLevelPlayed(PlayerProfile.CurrentLevel() + 1);

		SingleScript<InputController>.Instance.TouchBegan_Event += TouchBeganHandler;
		SingleScript<InputController>.Instance.TouchEnded_Event += TouchEndHandler;
		SingleScript<InputController>.Instance.TouchMoved_Event += TouchMovedHandler;
		SingleScript<InputController>.Instance.TouchStationary_Event += TouchStationaryHandler;

		// Items call back into this board through these static hooks; OnDestroy sets both to null.
		Item.ItemStabilized = ItemStabilizedEventHandler;
		Item.CheckCellCenterCrossed = CheckCellCenterCrossed;

		currentSuggestionType = new ISuggestionType[] { new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty) };
	}

	/// <summary>
	/// Check 1) process completion; 2) <see cref="CheckExistingMatches"/>; 3) items respawn; 4) end of turn
	/// </summary>
	void Update() 
	{
		// Nothing runs while the field loads, a shuffle or swap is animating, or a total
		// demolition is in progress. Items freeze in their cells during those phases.
		if(!ShouldCheckUpdate())  {
			return;
		}

		//update item checking callbacks
		if (!gameCameraMover.IsMoving) {
			if (shouldMatchMatchesNextFrame) {
				shouldMatchMatchesNextFrame = false;
				PositionToCheckExistingMatches.Clear();
				MatchMatches();
			}else if (PositionToCheckExistingMatches.Count > 0)	{
				CheckExistingMatches(PositionToCheckExistingMatches);
				PositionToCheckExistingMatches.Clear();
			}
		}

		PullItemsToEmptyCells();

		GenerateItems();

		// The end-of-turn request is turned into a full match check, which calls CheckEndOfTurn
		// when nothing matches.
		if (!gameCameraMover.IsMoving && _shouldCheckEOT && SingleScript<EffectsCreator>.I.AllEffectsDestroied()) {
			CheckExistingMatches();
		}


	}


	/// <summary>
	/// Originally to check bubbles goal at the LateUpdate
	/// </summary>
	void LateUpdate() {
		// Either a cell activation or a bubble move triggers one goal UI check per frame. Because
		// of the else, a pending bubble check waits a frame when both flags are set.
		if (wasCellActivatedInCurrentFrame) {
			_game.goal.CheckUiGoalItemsActions(BoardAbstraction);
			wasCellActivatedInCurrentFrame = false;
		}
		else if (_shouldCheckBubblesGoal) {
			_game.goal.CheckUiGoalItemsActions(BoardAbstraction);
			_shouldCheckBubblesGoal = false;
		}

		// Done after Update so several RiseWaterLevel calls in one frame flood their summed rows
		// in one pass.
		if (_shouldRiseWaterLevel) {
			RiseWaterLevel();
			_addWaterLevel = 0;
			_shouldRiseWaterLevel = false;
		}

		// Only ever locks touch; EndOfTurn, a finished shuffle or a reverse swap unlock it later.
		if (someItemMovedInCurrentFrame && CanTouch) {
			CanTouch = false;
		}

		someItemMovedInCurrentFrame = false;
	}


	/// <summary>
	/// Gate for Update. Any of the four phases below means cells and items are being rearranged
	/// elsewhere, and matching or pulling now would fight that work.
	/// </summary>
	bool ShouldCheckUpdate() {
		if(!_fieldLoaded)  {
			return false;
		}

		if (_shufflingNow) {
			return false;
		}
		if (SingleScript<BoardPhysicsEffects>.I.TotalDemolitionInProcess) {
			return false;
		}
		if (swappingItemsNow) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// Finds items that reached their target cell's centre and stopped without being registered. It
	/// assigns them with forced set, bypassing the swap and shuffle guards, so a cell is never left
	/// empty under a resting item.
	/// </summary>
	void CheckIfIncomingItemsMoving()
	{
		foreach (var cell in _cells.Values) {
			if (cell.IncomingItem != null
			    && cell.CurrentItem == null
			    && !cell.IncomingItem.wasMovedLastFrame
			    && cell.IncomingItem.transform.position == cell.transform.position)
			{
				SetItemForCell(cell, cell.IncomingItem, true);
			}
		}
	}

	/// <summary>
	/// Repeats passes until one pulls nothing. Each pass collects cells that can take an item,
	/// first lets straight-line (high-priority) cells pull from their previous cell, then lets the
	/// rest pull diagonally from a random willing neighbour.
	/// </summary>
	void PullItemsToEmptyCells()
	{
		var isPulled = true;
		CheckIfIncomingItemsMoving();

		while (isPulled){
			isPulled = false;

			var cellsForPull = new List<Cell>();
			
			foreach (var cell in _cells.Values) {
				if (cell.CanPullItem()) {
					cellsForPull.Add(cell);
				}
			}
			
			//Divide cells into two groups. First with high priority and second with low
			var highPriorityCells = new List<Cell>();
			var lowPriorityCells = new List<Cell>();
			
			foreach (var cell in cellsForPull) {
				if (cell.ShouldPullThroughHighPriority()) {
					highPriorityCells.Add(cell);
				}else {
					lowPriorityCells.Add(cell);
				}
			}
			
			//Pull items process with high priority cells
			
			for (var i = 0; i < highPriorityCells.Count; i++) {
				var cell = highPriorityCells[i];
				// On success the source cell is emptied, so it is appended to the list being
				// iterated; a cell gap can then pull its whole column down in the same pass. This
				// is why an index loop is used instead of foreach.
				var cellForPush = cell.PrevHighPriorityCell;
				if (cellForPush != null
				    && cellForPush.CanPushItem()
				    && cell.PullItem(cellForPush))
				{
					if (cellForPush.PrevHighPriorityCell != null
					    && !cellForPush.PrevHighPriorityCell.IsBlockingMoves)
					{
						//check for multiple item pulling
						highPriorityCells.Add(cellForPush);
					}
					
					isPulled = true;
				}
			}
			
			//Pull items process with low priority cells
			
			foreach (var cell in lowPriorityCells) {
				
				// Only diagonal sources that can push are considered; with several, one is chosen
				// at random so columns drain evenly.
				var cellsForPush = cell.PrevLowPriorityCells.Where(x => x.CanPushItem());
				
				if (cellsForPush.Count() == 0) {
					continue;
				}
				
				var cellForPush = cellsForPush.RandomElement();
				
				if (cell.PullItem(cellForPush)) {
					isPulled = true;
				}
			}			
		}
	}

	/// <summary>
	/// True only when an enabled generator's generating point equals the position; disabled
	/// generators do not count.
	/// </summary>
	public bool PositionIsStartPositionForGenerator(Position position)
	{
		for (var i = 0; i < _generators.Count; i++) {
			if (_generators[i].GeneratingPoint.Equals(position) && _generators[i].Enabled) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Looks up the editor's internal log class by name through reflection and calls its static
	/// Clear. It only finds that class when the editor assembly is loaded.
	/// </summary>
	private void ClearLog()
	{
		var type = System.Type.GetType("UnityEditorInternal.LogEntries,UnityEditor.dll");	
		var method = type.GetMethod("Clear", BindingFlags.Static | BindingFlags.Public);	
		method.Invoke(null, null);	
	}

	/// <summary>
	/// Rebuilds the level through InitBoard; Restart calls it as its last step.
	/// </summary>
	public void Reset() 
	{
		InitBoard();
	}

	/// <summary>
	/// Creates a new game board based on the <see cref="GameInfoState"/> passed.
	/// </summary>
	void InitBoard() 
	{
		// Quest statistics for the level restart here. Windows and player data are left untouched:
		// the rest of the method only tears down and rebuilds board objects.
		SSingleton<QuestsLevelStatsCounter>.I.Init();
		isAddMovesAdWatched = false;

		int currentLevel = PlayerProfile.CurrentLevel();

		_gameFinished = false;

		// The hint countdown starts before the field is rebuilt; the new suggestor state comes
		// from uiMatchSuggestor.Init right after.
		suggestionTimer.StartTimer(SUGGESTION_DELAY);

		uiMatchSuggestor.Init();

		// Clearing _fieldLoaded first keeps Update out of the collections while they are replaced.
		_fieldLoaded = false;
		shouldMatchMatchesNextFrame = false;

		// Iterates over a copy because DeleteItem removes entries from _items.
		if (_items != null) {
			_items.ToList().ForEach(x => DeleteItem(x));
		}
		if (_cells != null) {
			foreach (var position in _cells.Keys) {
				DestroyCell(position, () => {});
			}
		}
		if (_goalItems != null) {
			_goalItems.Select(p => p.Key).ToList().ForEach(DeleteBear);
			_goalItems.Select(p => p.Key).ToList().ForEach(DeleteHoneyBear);
		}

		if (_generators != null) {
			foreach (var generator in _generators) {
				Destroy(generator.gameObject);
			}
		}

		_items          = new List<Item>();
		_cells          = new Dictionary<Position, Cell>();
		_goalItems      = new List<KeyValuePair<Position, Goal>>();
		_itemsInCells   = new SerializableDictionary<Cell, Item>();
		_generators     = new List<Generator>();
		
		_game = new MatchThreeGame();

		// retrieving info about the level data
		curGameInfoState = GameInfoStateProvider.Provide(PlayerProfile.CurrentGameInfoStateLevel());
		// Bear levels recompute bear arrangements before validation, so the validator sees the
		// final layout.
		if (curGameInfoState.GoalType == GoalInfo.GoalType.Bear)
			curGameInfoState.Bears.RecalculateArrangements();

		// validate a load game data
		var validationResult = new GameInfoStateValidator().Validate(curGameInfoState);
		// An invalid level is logged and replaced by level data 0. Note that currentLevel still
		// holds the requested level for the checks below.
		if (!validationResult.IsValid) {
			Debug.LogError(validationResult.ErrorMessage + " Loading 1st level.");
			curGameInfoState = GameInfoStateProvider.Provide(0);
		}

		// building up a GameBoard object inside MatchThreeGame object
		boardWidth     = curGameInfoState.MapWidth;
		boardHeight    = curGameInfoState.MapHeight;
		// Offsets must be set before any cell, item or generator is placed, since
		// GetBoardCoordinates subtracts them.
		_offsetX       = curGameInfoState.MapWidth  * Item.SIZE / 2;
		_offsetY       = curGameInfoState.MapHeight * Item.SIZE / 2;
		
		_portals       = new List<PathwayPortal>(curGameInfoState.PathwaysInfo.PathwayPortals);
		
		// lastMovesLeft is synced with the level's move count so the first EndOfTurn compares
		// against the starting value.
		MovesLeft      = curGameInfoState.LevelOptionsInfo.MovesCount;
		lastMovesLeft  = MovesLeft;
		
		// On levels 1, 3 and 18, when the social profile has user info with a parseable birthday,
		// moves shift by age from the year difference alone. Under 25 loses 5 and over 40 gains 5.
		// With 20 moves, a player aged 22 starts with 15; with 3 moves the setter rejects -2 and
		// keeps 3.
		List<int> levelsWithAdvice = new List<int> { 1, 3, 18 };
		if (levelsWithAdvice.Contains(currentLevel)
		    && SA_Singleton<SPFacebook>.Instance.userInfo != null)
		{
			DateTime birthday;
			if (DateTime.TryParse(SA_Singleton<SPFacebook>.Instance.userInfo.Birthday, out birthday))
			{
				var age = DateTime.Now.Year - birthday.Year;
				if (age < 25) {
					MovesLeft -= 5;
				}else if (age > 40) {
					MovesLeft += 5;
				}
			}
		}
		
		timerBombsManager = new TimerBombsManager(curGameInfoState.LevelOptionsInfo.TimerBombInfo);
		
		//generating random field
		bool randomField;
		// randomField comes back from the model; generators start active only on fixed layouts, so
		// random fields wait until a camera move enables them.
		_game.LoadBoard(curGameInfoState, out randomField);

		this.Selector = new Selector(_game.field);
		
		CreateGenerators(curGameInfoState.PathwaysInfo.GeneratorInfos, !randomField);
		
		PossibleItemTypes = new List<ItemType>(curGameInfoState.LevelOptionsInfo.ItemTypes);

		SingleScript<SceneGuiGame>.Instance.SetLinesByScore();

		LastGoalInfo = _game.GetGameGoalsInfo();
		LastGoalInfo.Finished = false;
		_firstTurnSkipped = false;
		_shouldCheckEOT = false;

		_game.LeaveZeroMatches();

		waterLevel = 0;
		// The saved level is zeroed and the level's starting water is queued without the
		// full-water sound; LateUpdate floods it on the next frame.
		RiseWaterLevel(curGameInfoState.LevelOptionsInfo.WaterLevel, false);
		StartCoroutine(BubblesGoGoMotherfucker());

		CanTouch = true;
		_fieldLoaded = true;

		// When the starting layout offers no move, colours are reshuffled at once without
		// animation, before the player sees the board.
		bool m3Exists = MatchSuggestor.IsAnySuggestedMatch3CombinationExists();
		if (!m3Exists) {
			ChangeItemTypes(Shuffler.DoShuffle(GetWobblyItemsForShuffling(), shufflingStrategy));
		}

		// Level start is reported only for entry-point launches; the report and levelProgressInfo
		// use a one-based level number.
		if(FromEntrypoint) {
			levelProgressInfo.Level          = currentLevel;
			levelProgressInfo.LevelVersion   = curGameInfoState.LevelOptionsInfo.Version;
			levelProgressInfo.MovesGiven     = curGameInfoState.LevelOptionsInfo.MovesCount;
			levelProgressInfo.TimeStarted    = DateTime.UtcNow;
			
			RequestController.ReportLevelStarted(levelProgressInfo.Level+1, levelProgressInfo.LevelVersion);

			if(InitiedEvent != null) {
				InitiedEvent(PlayerProfile.CurrentLevel());
            }
        }

		ButterfliesBoostEnabled = false;
	}

	public void ShowGoalWindowAtStart()
	{
		if(_showGoalWindowAtStartComplete) {
			return;
		}

		if(LastGoalInfo == null) {
			LastGoalInfo = _game.GetGameGoalsInfo();
		}
		
		SSingleton<WindowController>.Instance.OpenWindow(PopupType.FindGoalsWindow, LastGoalInfo, RESPAWN_ITEM_DELAY_SECONDS);
		WindowController.Hide_Event += HideFindGoalsWindowHandler;

		_showGoalWindowAtStartComplete = true;
	}

	/// <summary>
	/// One-shot handler: it unsubscribes from the static hide event first, so later window hides do
	/// not reach it.
	/// </summary>
	void HideFindGoalsWindowHandler (object obj)
	{
		WindowController.Hide_Event -= HideFindGoalsWindowHandler;

		if (BoardParams.StartBoosters.Count > 0)
		{
			// Start boosters run first, with MatchMatchesNextFrame as their completion callback,
			// and are cleared so a restart does not apply them twice.
			new StartBoostersApplier().Apply(BoardParams.StartBoosters, MatchMatchesNextFrame);
			BoardParams.StartBoosters.Clear();
		}
		else
		{
			MatchMatchesNextFrame();
		}
	}

	public void SetCameraPosition(Position pos)
	{
		BoardCamera.transform.localPosition = GetPositionForCamera(pos);
	}

	/// <summary>
	/// Hints, bonus generators and input stay off while the camera pans. Once it arrives they come
	/// back, the goals window opens once, and a full match check is queued for the newly visible
	/// area.
	/// </summary>
	public void MoveCameraToPosition(Position pos) {
		StopSuggestedMatch(false);
		SetBonusGeneratorsActive(false);
		EventSystemController.SetInputEnabled(false);
		gameCameraMover.MoveToPosition(GetPositionForCamera(pos), () => {
			suggestionTimer.StartTimer(SUGGESTION_DELAY);
			ShowGoalWindowAtStart();
			MatchMatchesNextFrame();
			SetBonusGeneratorsActive(true);
			EventSystemController.SetInputEnabled(true);
		});
	}

	/// <summary>
	/// Plays a camera tour over several positions with level-show music. Water bubbles are removed
	/// and hints suppressed until the last position is reached, then timers, generators and input
	/// are restored.
	/// </summary>
	public void MoveCameraThroughPositions(List<Position> pos)
	{
		SetBonusGeneratorsActive(false);
		RemoveWaterBubblesEffects();
		StopSuggestedMatch(false);
		showSuggestions = false;
		var positions = new List<Vector3>();
		pos.ForEach(p => positions.Add(GetPositionForCamera(p)));
		
		EventSystemController.SetInputEnabled(false);
		// A fresh local sender keys the tour music, so stopping it cannot stop sounds keyed by the
		// board's own soundSender.
		object soundSender = new object();
		SoundController.PlaySound(soundSender, AudioClipName.music_level_show, true);
		gameCameraMover.MoveThroughPositions(positions, () => {
			SoundController.StopSound(soundSender, AudioClipName.music_level_show, true);
			suggestionTimer.StartTimer(SUGGESTION_DELAY);
			ShowGoalWindowAtStart();
			showSuggestions = true;
			StopSuggestedMatch(true);
			SetBonusGeneratorsActive(true);
			EventSystemController.SetInputEnabled(true);
		});
	}

	//Create position for camera. Create the biggest cut of the level, that beginning from a current position
	private Vector3 GetPositionForCamera(Position pos)
	{
		// Works on a copy because FieldWidth and FieldHeight move the position forward to the
		// first occupied column and row.
		Position currentPos = pos.Copy();
		var oddWidth = false;
		var fieldWidth = FieldWidth(currentPos, out oddWidth);
		var oddHeight = false;
		var fieldHeight = FieldHeight(currentPos, out oddHeight);		
		
		// The camera is centred on a window of up to 9 by 9 cells. With occupied columns 0 to 8,
		// the width is 9, odd, reduced to 8, and x lands on column start+4. With columns 0 to 7
		// the width stays 8 and x shifts back half a cell, between columns 3 and 4.
		return new Vector3(GetBoardCoordinates(currentPos.Col + fieldWidth / 2f, currentPos.Row).x + transform.position.x - (oddWidth ? 0f : Item.SIZE * 0.5f),
		                   GetBoardCoordinates(currentPos.Col, currentPos.Row + fieldHeight / 2f).y + transform.position.y - (oddHeight ? 0f : Item.SIZE * 0.5f),
		                   BoardCamera.transform.position.z);
	}

	/// <summary>
	/// Moves bottomLeftPosition.Col right until some cell lies in that column, then finds the first
	/// and last columns holding a cell within 9 rows above the start row. It returns the span,
	/// reduced by one when odd, and reports the parity through odd.
	/// </summary>
	private int FieldWidth(Position bottomLeftPosition, out bool odd)
	{
		var minXInFieldPosition = 0;
		var maxXInFieldPosition = 0;
		
		while (!GetCells().Any(x => x.Position.Col.Equals(bottomLeftPosition.Col))) {
			bottomLeftPosition.Col++;
		}

		for (var i = bottomLeftPosition.Col; i < boardWidth; i++) {
			var cellExists = false;
			foreach(var pos in this._cells.Keys) {
				if(pos.Col == i && (pos.Row >= bottomLeftPosition.Row && pos.Row < bottomLeftPosition.Row + 9) && this._cells[pos] != null) {
					cellExists = true;
					break;
				}
			}
			if (cellExists) {
				minXInFieldPosition = i;
				break;
			}
		}

		// The right scan starts 8 columns past the start when more than 8 remain, else at the last
		// column. On a board 12 wide starting at column 2 it starts at column 10.
		for (var i = boardWidth - bottomLeftPosition.Col > 8 ? bottomLeftPosition.Col + 8 : boardWidth - 1; i >= bottomLeftPosition.Col; i--) {
			var cellExists = false;
			foreach(var pos in this._cells.Keys) {
				if(pos.Col == i && (pos.Row >= bottomLeftPosition.Row && pos.Row < bottomLeftPosition.Row + 9) && this._cells[pos] != null) {
					cellExists = true;
					break;
				}
			}

			if (cellExists) {
				maxXInFieldPosition = i;
				break;
			}
		}

		var rez = maxXInFieldPosition - minXInFieldPosition + 1;
		odd = rez % 2 == 1;
		
		return odd ? rez - 1 : rez;
	}

	/// <summary>
	/// Mirror of FieldWidth on rows: it advances the start row to the first occupied row, then
	/// measures the occupied rows inside a 9-column strip, with the same odd reduction.
	/// </summary>
	private int FieldHeight(Position bottomLeftPosition, out bool odd)
	{
		var minYInFieldPosition = 0;
		var maxYInFieldPosition = 0;
		
		while (!GetCells().Any(x => x.Position.Row.Equals(bottomLeftPosition.Row))) {
			bottomLeftPosition.Row++;
		}

		for (var i = bottomLeftPosition.Row; i < boardHeight; i++) {
			var cellExists = false;
			foreach(var pos in this._cells.Keys) {
				if(pos.Row == i && (pos.Col >= bottomLeftPosition.Col && pos.Col < bottomLeftPosition.Col + 9) && this._cells[pos] != null) {
					cellExists = true;
					break;
				}
			}

			if (cellExists) {
				minYInFieldPosition = i;
				break;
			}
		}

		for (var i = boardHeight - bottomLeftPosition.Row > 8 ? bottomLeftPosition.Row + 8 : boardHeight - 1; i >= bottomLeftPosition.Row ; i--) {
			var cellExists = false;
			foreach(var pos in this._cells.Keys) {
				if(pos.Row == i && (pos.Col >= bottomLeftPosition.Col && pos.Col < bottomLeftPosition.Col + 9) && this._cells[pos] != null) {
					cellExists = true;
					break;
				}
			}

			if (cellExists) {
				maxYInFieldPosition = i;
				break;
			}
		}

		var rez = maxYInFieldPosition - minYInFieldPosition + 1;
		odd = rez % 2 == 1;
		return odd ? rez - 1 : rez;
	}

	/// <summary>
	/// Hooked to Item.ItemStabilized in Awake; items resting outside the visible part of the board
	/// are not match-checked.
	/// </summary>
	void ItemStabilizedEventHandler(Item item)
	{
		if(!ItemIsLocal(item)) {
			return;
		} 

		AddStabilizedItem(item);
	}

	void MatchMatchesNextFrame()
	{
		shouldMatchMatchesNextFrame = true;
	}

	/// <summary>
	/// Skipped while a recolouring runs. Update has already cleared the request, so nothing
	/// re-queues it here.
	/// </summary>
	void MatchMatches()
	{
		if(SingleScript<BoardPhysicsEffects>.I.RecoloringInProcess)
			return;

		CheckExistingMatches();
	}

	/// <summary>
	/// Check exising matches in the whole cells
	/// </summary>
	bool CheckExistingMatches(List<Position> targetPositions = null)
	{
		// The model works in local coordinates, so the target positions are converted in and
		// groups are converted back to global. A null list passes through unchanged.
		var result = this._game.CheckExistingMatches(PositionsToLocal(targetPositions));
		var itemsMatched = result.MatchedItems.Count > 0; 
		
		foreach (var group in result.MatchedItemsGroups) {

			var localGroup = PositionsToGlobal(group);
			
			foreach (var pos in localGroup) {
				// Every item of a group gets the modificators taken from all cells of its group,
				// so a group's letters or marks apply to each member.
				var modificators = MatchModificatorsExtractor.Extract(localGroup.Select(x => GetCell(x)));
				
				ActivateItem(GetItemByPosition(pos), true, matchModificators: modificators);
			}
		}

		RespawnItems(result.RespawnedItems);

		this.ScoreLabelEffect(result.ScoreLabels);

		if (!itemsMatched) {
			this.CheckEndOfTurn();
		}else {
			// With no match the turn may be over and CheckEndOfTurn runs; otherwise listeners hear
			// the cascade count before it grows.
			if (ItemsMatchedEvent != null) {
				ItemsMatchedEvent(MovesInARow);
			}
			MovesInARow++;
		}

		return itemsMatched;
	}

	/// <summary>
	/// Respawned special items arrive in local coordinates, and their info objects are rewritten to
	/// global in place. Each is created 0.1 s later followed by a full match check, while
	/// SpecialItemTypeRespawnedEvent fires at once, before the item exists.
	/// </summary>
	private void RespawnItems(IList<ItemInfoState> respawnedItems)
	{
		foreach(var item in respawnedItems) {
			var localPosition = PositionToGlobal(new Position(item.Col, item.Row));
			item.Col = localPosition.Col;
			item.Row = localPosition.Row;
			StartCoroutine(WaitFor(RESPAWN_ITEM_DELAY_SECONDS, (x) => {
				// A bomb between its two blasts keeps its cell: the end of the turn waits for its second blast.
				var bomb = GetItemByPosition(new Position(x.Col, x.Row));
				if (bomb != null && bomb.IsBombing) {
					return;
				}
				CreateItem(x); 
				
				if(SpecialItemCreatedEvent != null) {
					SpecialItemCreatedEvent(GetItemByPosition(new Position(x.Col, x.Row)));
				}
				
				shouldMatchMatchesNextFrame = true;
			}, item));

			if (this.SpecialItemTypeRespawnedEvent != null) {
				this.SpecialItemTypeRespawnedEvent(item.SpecialType);
			}
		}
	}

	/// <summary>
	/// Returns the first strategy, in list order, that accepts the pair; null means the swap must
	/// make an ordinary match.
	/// </summary>
	ISwapMatchingStrategy CheckBonusCombinations(Cell cell1, Cell cell2) {
		var strategies = MatchThreeGame.GetBonusSwapMatchingStrategies();
		for (var i = 0; i < strategies.Count; i++) {
			List<Position> positions;
			if (strategies[i].ValidMatch(cell1, cell2, out positions)) {
				return strategies[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Both items are counted as matched in quest statistics before the strategy runs, since the
	/// strategy may destroy them.
	/// </summary>
	void RunBonusCombination (Item item1, Item item2, ISwapMatchingStrategy strategy)
	{
		SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(item1);
		SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(item2);
		SSingleton<QuestsLevelStatsCounter>.I.HandleSpecialItemsMatched(item1.SpecialType, item2.SpecialType);

		strategy.Match(item1, item2);
	}
	
	public void CreateRopes(IEnumerable<Position> coveringPositions)
	{
		ropesCreator.Create(coveringPositions);
	}
	
	/// <summary>
	/// Creates the model for a newly created <see cref="PathwayPortal"/> instance, attaches it to the <see cref="_portals"/> list,
	/// as well as to the corresponding <see cref="Cell"/> instance.
	/// </summary>
	/// <param name='pathwayPortals'>
	/// Pathway portals.
	/// </param>
	public void CreatePortals(List<PathwayPortal> pathwayPortals) {
		// Both ends of every pair are stored and attached to their cells. Cells must already
		// exist, because the dictionary indexer throws for a position without a cell.
		if (pathwayPortals == null) {
			_portals = new List<PathwayPortal>();
			return;
		}

		_portals = new List<PathwayPortal>(pathwayPortals);
		_portals.AddRange(pathwayPortals.Select(x => x.OtherPathwayPortal).ToList());

		// setting the portals
		foreach (var portal in _portals) {
			_cells[portal.Position].CurrentPortal = portal;
		}
	}	

	/// <summary>
	/// Each generator gets a mask object at its items' start position, and its kind picks the
	/// component. An unknown kind is logged and leaves its mask without a generator. Bonus cells
	/// are marked afterwards, and switched on only when setActive is true.
	/// </summary>
	private void CreateGenerators(List<GeneratorInfo> info, bool setActive)
	{
		foreach (var generatorInfo in info) {
			GameObject maskObject = CreateGeneratorMask(generatorInfo.StartPositionForItems);

			switch (generatorInfo.GeneratorType) {
			case GeneratorType.Default:
				var generator = maskObject.AddComponent<Generator>();
				generator.InitGenerator(generatorInfo.GeneratePosition, generatorInfo.GeneratorEnabled, generatorInfo.StartPositionForItems);
				this._generators.Add(generator);
				break;
			case GeneratorType.Queue:
				var specGen = maskObject.AddComponent<SpecialItemsQueueGenerator>();
				specGen.InitSpecialQueueGenerator(generatorInfo.GeneratePosition, generatorInfo.GenerateBonusChancePercents, generatorInfo.SpecialItemTypes, generatorInfo.GeneratorEnabled, generatorInfo.StartPositionForItems);
				this._generators.Add(specGen);
				break;
			case GeneratorType.Random:
				var specRanGen = maskObject.AddComponent<SpecialItemsRandomGenerator>();
				specRanGen.InitSpecialRandomGenerator(generatorInfo.GeneratePosition, generatorInfo.GenerateBonusChancePercents, generatorInfo.SpecialItemTypes, generatorInfo.GeneratorEnabled, generatorInfo.StartPositionForItems);
				this._generators.Add(specRanGen);
				break;
			default:
				Debug.LogError("Unexpected generator type : " + generatorInfo.GeneratorType);
				break;
			}
		}

		InitBonusGenerators();
		if (setActive) {
			SetBonusGeneratorsActive(true);
		}
	}

	/// <summary>
	/// Places a generator mask prefab under GeneratorsMasksRoot at the grid position's board
	/// coordinates and returns it.
	/// </summary>
	public GameObject CreateGeneratorMask(Position position)
	{
		var coordinates = GetBoardCoordinates(position);
		var mask = Instantiate(generatorMaskPrefab).transform;
		mask.parent = GeneratorsMasksRoot;
		mask.transform.localPosition = coordinates;
		return mask.gameObject;
	}

	/// <summary>
	/// Marks each special generator's cell with the special types it produces; generating points
	/// without a cell are skipped.
	/// </summary>
	void InitBonusGenerators() {
		var bonusGenerators = GetSpecialGenerators();
		foreach (var gen in bonusGenerators) {
			if(!_cells.ContainsKey(gen.GeneratingPoint)) {
				continue;
			}
			
			_cells[gen.GeneratingPoint].SetBonusGenerator(gen.GeneratingSpecialTypes);
		}
	}

	/// <summary>
	/// Turning on affects only generators inside the visible part of the board; turning off reaches
	/// all of them.
	/// </summary>
	public void SetBonusGeneratorsActive(bool value) {
		var bonusGenerators = GetSpecialGenerators();
		foreach (var gen in bonusGenerators) {
			if(!_cells.ContainsKey(gen.GeneratingPoint)) {
				continue;
			}
			if(value && !CellIsLocal(GetCell(gen.GeneratingPoint))) {
				continue;
			}
			_cells[gen.GeneratingPoint].SetGeneratorActive(value);
		}
	}


	/// <summary>
	/// Generates new items for free generator cells. Pass the item, with random type, if top cell is free or try to switch last generated item with new one.
	/// </summary>
	void GenerateItems()
	{
		// Only enabled generators with no item still in flight, whose cell can take an item,
		// produce this frame. At most one gets a timer bomb, or, when no bomb is due, one gets a
		// bottle; the choice is a random index.
		var bottleGeneratorIndex = -1;
		var timerBombGeneratorIndex = -1;
		var enabledGenerators = _generators.Where(x => x.currentItem == null && x.Enabled && x.CurCell().CanPullItem()).ToList();
		if (enabledGenerators.Count == 0) {
			return;
		}

		// The manager decides whether a timer bomb is due now; a non-null info also carries its
		// starting tick count.
		var timerBombInfo = timerBombsManager.ProvideTimerBombInfoForGenerating();

		if(timerBombInfo != null) {
			timerBombGeneratorIndex = UnityEngine.Random.Range(0, enabledGenerators.Count());
		}else {
			var goalWithBottles = this._game.goal as IGoalWithBottles;
			if (goalWithBottles != null && this.UsualGeneratorsCanGenerateBottles()) {
				var isBubbleGoal = _game.goal.GoalType == GoalInfo.GoalType.Bubble;
				var isBottleGenerationAvailable = 
					!CrushingNow
					&& goalWithBottles.minBottlePercent != 0
					&& (!isBubbleGoal
					    || this.waterLevel <= _game.field.GetLocalCells().Max(x => x.Position.Row).Position.Row);
				
				if (isBottleGenerationAvailable)
				{
					// Bottle share is bottles on the whole board over all cells, in percent. With
					// 3 bottles on 60 cells it is 5, so a goal minimum of 8 forces a bottle.
					var bottleExists = GetBottlesOnMapCount() / (float)GetCells().Count() * 100;
					var actualBottleExists = LocalCellWithBottleExists();
					
					if (bottleExists < goalWithBottles.minBottlePercent || 
					    (!actualBottleExists && UnityEngine.Random.value < ITEM_MOVE_EFFECT_DEFAULT_TIME)) {
						bottleGeneratorIndex = UnityEngine.Random.Range(0, enabledGenerators.Count());
					}
				}
			}
		}

		var generatorIndex = 0;
		foreach (var generator in enabledGenerators) {
			SpecialItemType? overrideSpecialItemType = null;

			// While the game finishes, generated items are forced plain, overriding any bottle or
			// bomb choice.
			if(finishingInProgress) {
				overrideSpecialItemType = SpecialItemType.None;
			}else if(generatorIndex == bottleGeneratorIndex) {
				overrideSpecialItemType = SpecialItemType.Bottle;
			}else if(generatorIndex == timerBombGeneratorIndex) {
				overrideSpecialItemType = SpecialItemType.TimerBomb;
			}

			var itemType = GetRandomItemType();

			object specialItemTypeParam = null;

			// Only a timer bomb carries a parameter, its starting tick count.
			if(overrideSpecialItemType == SpecialItemType.TimerBomb && overrideSpecialItemType != null && timerBombInfo != null) {
				specialItemTypeParam = timerBombInfo.StartTicksCount;
			}

			var info = generator.Generate(itemType, overrideSpecialItemType, specialItemTypeParam);
			GenerateItem(info, generator);

			generatorIndex++;
		}
	}

	/// <summary>
	/// Plain generators may add bottles only when no special generator already lists bottles among
	/// its types.
	/// </summary>
	bool UsualGeneratorsCanGenerateBottles()
	{
		var specialGenerators = GetSpecialGenerators().ToList();
		if (specialGenerators.Count == 0) {
			return true;
		}

		if(specialGenerators.Any(x => x.GeneratingSpecialTypes.Contains(SpecialItemType.Bottle))) {
			return false;
		}

		return true;
	}

	IEnumerable<SpecialItemsGenerator> GetSpecialGenerators()
	{
		return _generators.Select(x => x as SpecialItemsGenerator).Where(x => x != null);
	}

	/// <summary>
	/// Counts bottles among all items, including those off screen or still falling.
	/// </summary>
	int GetBottlesOnMapCount()
	{
		int bottlesCount = 0;
		for (int i = 0; i < _items.Count; i++) {
			if (_items[i].SpecialType == SpecialItemType.Bottle) {
				bottlesCount++;
			}
		}

		return bottlesCount;
	}

	public List<Cell> GetBottleLocalCells()
	{
		return _game.field.GetLocalCells().Where(CellWithBottle).ToList();
	}

	bool LocalCellWithBottleExists()
	{
		return _game.field.GetLocalCells().Any(CellWithBottle);
	}

	/// <summary>
	/// A bottle already being destroyed does not count as present.
	/// </summary>
	bool CellWithBottle(Cell cell)
	{
		return cell.CurrentItem != null 
		&&	cell.CurrentItem.SpecialType == SpecialItemType.Bottle
		&&  !cell.CurrentItem.IsDestroying;
	}

	/// <summary>
	/// Uniform pick from the level's current colours, including colours added for this turn.
	/// </summary>
	public ItemType GetRandomItemType() {
		return PossibleItemTypes[UnityEngine.Random.Range(0, PossibleItemTypes.Count)];
	}

	/// <summary>
	/// Builds a cell object at its board coordinates. It alternates the even and odd look by
	/// parity, so (0,0) is even and (1,0) is odd, and registers the cell. A second cell at the same
	/// position makes Dictionary.Add throw.
	/// </summary>
	public void CreateCell(Position position, IActionableCell actCell, Direction? direction)
	{	
		var cell = Instantiate(GameCell);
		cell.transform.parent = CellsRoot;
		cell.transform.localPosition = GetBoardCoordinates(position);
		cell.Position = position;
		cell.Direction = direction;
		cell.CreateFaceAndBack();
		cell.SetActions(actCell);
		cell.SetItemStackable();
		
		
		if ((position.Col + position.Row).IsEven()) {
			cell.SetViewEven();
		} else {
			cell.SetViewOdd();
		}

		_cells.Add(position, cell);
	}
	
	/// <summary>
	/// Rebuilds the flow links of every cell, then notifies listeners. RiseWaterLevel calls it
	/// after changing directions.
	/// </summary>
	public void ReassociateCells() {
		foreach (var cell in this._cells.Values)
			ReassociateCell(cell);
		
		if(CellsReassociatedEvent != null) {
			CellsReassociatedEvent();
		}
	}
	
	/// <summary>
	/// A cell's previous high link is written by its upstream neighbour's pass, so the result
	/// depends on all cells being reassociated together.
	/// </summary>
	void ReassociateCell(Cell cell)
	{
		cell.PrevLowPriorityCells.Clear();
		cell.NextLowPriorityCells.Clear();
		
		#region high
		var nextHighPriorityCell = GetNextHighPriorityCellForCell(cell);
		
		if (cell.Direction != null
		    && nextHighPriorityCell != null
		    && OnOneSide(nextHighPriorityCell, cell))
		{
			// The forward link is set only for cells with a direction and a target on the same
			// water side, and the target's back link is set to match.
			cell.NextHighPriorityCell = nextHighPriorityCell;
			cell.NextHighPriorityCell.PrevHighPriorityCell = cell;
		}else {
			cell.NextHighPriorityCell = null;
		}
		
		// A back link across the water line is dropped, as is one pointing at the same cell as the
		// forward link, which would make two cells feed each other.
		if (cell.PrevHighPriorityCell != null
		    && !OnOneSide(cell, cell.PrevHighPriorityCell)
		    || cell.NextHighPriorityCell == cell.PrevHighPriorityCell)
		{
			cell.PrevHighPriorityCell = null;
		}
		#endregion
		
		#region low
		// Diagonal outflow needs the cell's own direction; diagonal inflow needs the source cell's
		// direction.
		if (cell.Direction != null)
		{
			GetNextLowPriorityCellsForCell(cell).ForEach(c =>
			                                             {
				if (OnOneSide(c, cell))
				{
					cell.NextLowPriorityCells.Add(c);
				}
			});
		}
		
		GetPrevLowPriorityCellsForCell(cell).ForEach(c =>
		                                             {
			if (c.Direction != null
			    && OnOneSide(c, cell))
			{
				cell.PrevLowPriorityCells.Add(c);
			}
		});
		#endregion
	}
	
	/// <summary>
	/// Checks if the cells are on one side of the level. False, if cells are placed on different sides.
	/// </summary>
	/// <param name="cell1"></param>
	/// <param name="cell2"></param>
	/// <returns></returns>
	private bool OnOneSide(Cell cell1, Cell cell2)
	{
		// With the boundary at 3, rows 1 and 2 are on one side and rows 2 and 3 are not. At -1
		// every pair of rows is on one side.
		return cell1.Position.Row < nextWaterLevel && cell2.Position.Row < nextWaterLevel
			|| cell1.Position.Row >= nextWaterLevel && cell2.Position.Row >= nextWaterLevel;
	}

	/// <summary>
	/// Debug dump of flow arrows. Rows are prepended, so the top row prints first; cells without a
	/// direction are left out.
	/// </summary>
	void LogCellsDirections()
	{
		string message = string.Empty;

		for(int i = 0; i < _game.field.RowsCount; i++) {
			var row = string.Empty;
			foreach (var cell in GetRow(i)) {
				var direction = cell.Direction;
				if(direction != null) {
					switch (direction.Value) {
					case Direction.Left:
						row += "< ";
						break;
					case Direction.Right:
						row += "> ";
						break;
					case Direction.Up:
						row += "^ ";
						break;
					case Direction.Down:
						row += "V ";
						break;
					default:
						break;
					}
				}
			}

			message = row + Environment.NewLine + message;
		}
		
		Debug.Log(message);
	}

	/// <summary>
	/// Cells diagonally ahead of the flow direction that exist on the board; empty when the cell
	/// has no direction.
	/// </summary>
	private List<Cell> GetNextLowPriorityCellsForCell(Cell cell)
	{
		var lowPriorityCells = new List<Cell>();
		if (cell.Direction == null) {
			return lowPriorityCells;
		}
		foreach (var dir in lowPriorityDirectionsByDirection[(Direction)cell.Direction]) {
			var c = GetCell(cell.Position.IdentityMove(dir));
			if (c != null) {
				lowPriorityCells.Add(c);
			}
		}

		return lowPriorityCells;
	}

	/// <summary>
	/// Cells diagonally behind the flow, found by inverting each forward diagonal.
	/// </summary>
	private List<Cell> GetPrevLowPriorityCellsForCell(Cell cell)
	{
		var lowPriorityCells = new List<Cell>();
		if (cell.Direction == null) {
			return lowPriorityCells;
		}
		foreach (var dir in lowPriorityDirectionsByDirection[(Direction)cell.Direction]) {
			var invertedDir = dir.Invert();
			var c = GetCell(cell.Position.IdentityMove(invertedDir));
			if (c != null) {
				lowPriorityCells.Add(c);
			}
		}

		return lowPriorityCells;
	}

	/// <summary>
	/// An enabled entry portal overrides the cell's direction, so the next cell is the exit
	/// portal's cell, wherever it is.
	/// </summary>
	private Cell GetNextHighPriorityCellForCell(Cell cell)
	{
		if(HasPortals) {
			var portal = cell.CurrentPortal;
			if(portal != null && portal.Enabled && portal.Type == PortalType.Entry) {
				return GetCell(portal.OtherPathwayPortal.Position);
			}
		}

		if (cell.Direction == null) {
			return null;
		}

		return GetCell(cell.Position.IdentityMove(cell.Direction.Value));
	}

	/// <summary>
	/// Fades the item out first; DeleteItem runs only from the fade's completion callback. Null is
	/// ignored.
	/// </summary>
	public void DeleteItemWithAlpha(Item item) {
		if (item == null) {
			return;
		}
		item.DestroyWithAlpha(() => DeleteItem(item));
	}

	/// <summary>
	/// Items not in _items are ignored. Incoming and outgoing references on the item's target cell
	/// are cleared so no cell waits for a destroyed item. The object is destroyed and an
	/// end-of-turn check requested.
	/// </summary>
	public void DeleteItem(Item item)
	{
		if(!_items.Any(p => p.Equals(item))) {
			return;
		}

		if (item == null) {
			Debug.Log("Destroy null item");
			return;
		}

		var cell = item.TargetCell;
		if (cell != null) {
			if (cell.IncomingItem == item)
				cell.IncomingItem = null;
			if (cell.OutgoingItem == item)
				cell.OutgoingItem = null;
		}

		cell = _itemsInCells[item];
		if (cell != null) {
			cell.CurrentItem = null;
			_itemsInCells[cell] = null;
		}

		_items.Remove(item);
		Destroy(item.gameObject);

		_shouldCheckEOT = true;
	}

	/// <summary>
	/// Visits the whole map rectangle; positions without a cell are skipped by CheckCellBorders.
	/// </summary>
	public void SetBorders()
	{
		for (int i = 0; i < boardWidth; i++) for (int j = 0; j < boardHeight; j++) {
				CheckCellBorders(i, j);
			}
	}

	/// <summary>
	/// Each cell is tested at its four corners, each combination of left or right with bottom or
	/// top.
	/// </summary>
	private void CheckCellBorders(int col, int row)
	{
		if (GetCell(new Position(col, row)) == null) return;
		
		CheckCellCorner(col, row, -1, -1);
		CheckCellCorner(col, row, -1, +1);
		CheckCellCorner(col, row, +1, +1);
		CheckCellCorner(col, row, +1, -1);
	}
	
	/// <param name="dx"> -1 , 1</param>
	/// <param name="dy"> -1 , 1</param>
	private void CheckCellCorner(int col, int row, int dx, int dy)
	{
		// extX is the diagonal neighbour, intX the neighbour above or below, intY the neighbour to
		// the side.
		var extX = GetCell(new Position(col+dx, row+dy)) != null;
		var intX = GetCell(new Position(col, row + dy)) != null;
		var intY = GetCell(new Position(col+dx, row)) != null;
		
		// Corner names use L or R then B or T, for example "LT"; the straight edges append the
		// side that faces outward, giving "LTL" or "LTT".
		var cornerPos = (dx == -1 ? "L" : "R") + (dy == -1 ? "B" : "T");
		var outPosX = cornerPos + (dx == -1 ? "L" : "R");
		var outPosY = cornerPos + (dy == -1 ? "B" : "T");
		
		var pos = new Position(col, row);

		// Mapping: no diagonal and no other neighbour gives an outer corner. No diagonal with only
		// the side neighbour gives a straight top or bottom edge, and with only the vertical
		// neighbour a straight side edge. Both present draw nothing. A diagonal without the
		// vertical neighbour gives an inner corner.
		if (extX && intX && intY)
		{
			return;
		}
		
		if (!extX)
		{
			if (!intX)
			{
				if (!intY)
				{
					SetBorderOutsideCorner(pos, cornerPos);
				}
				else
				{
					SetBorderStraight(pos, outPosY);
				}
			}
			else if (!intY)
			{
				SetBorderStraight(pos, outPosX);
			}
		}
		else if (!intX)
		{
			SetBorderInsideCorner(pos, cornerPos);
		}
	}
	
	/// <summary>
	/// Destroys the cell object, removes it from _cells and then calls finished.
	/// </summary>
	private void DestroyCell(Position position, Action finished)
	{
		Destroy(_cells[position].gameObject);
		_cells.Remove(position);
        finished();
	}

	/// <summary>
	/// Queues rows to flood. Several calls in one frame add up; the sound flag of the last call
	/// wins.
	/// </summary>
	public void RiseWaterLevel(int addLevel, bool callSoundIfWaterAchievedMaxLevel = true) {
		_shouldRiseWaterLevel = true;
		_addWaterLevel += addLevel;
		_callSoundIfWaterAchievedMaxLevel = callSoundIfWaterAchievedMaxLevel;
	}

	/// <summary>
	/// Floods the queued rows. It toggles generators and reverses cell directions in the flooded
	/// rows, flips or disables affected portals, moves the water boundary, rebuilds links and cuts
	/// links across the boundary, then animates.
	/// </summary>
	void RiseWaterLevel() {
		var addLevel = _addWaterLevel;
		var callSoundIfWaterAchievedMaxLevel = _callSoundIfWaterAchievedMaxLevel;
		var totalRows = _game.field.RowsCount;
		if (waterLevel == totalRows) return;

		// Empty rows do not count, so each one stretches the rise by one while it stays below the
		// row count. With water at 2, a rise of 1 and an empty row 2, rows 2 and 3 are flooded.
		for (var i = waterLevel; i < waterLevel + addLevel && waterLevel+addLevel<totalRows; i++) {
			if (!RowHasCells(i)) addLevel++;
		}

		// Generators inside the flooded rows switch state, so generators that worked above water
		// stop and those meant for below water start.
		foreach(var generator in _generators.Where(x => x.GeneratingPoint.Row >= waterLevel && x.GeneratingPoint.Row < waterLevel + addLevel)) {
			if(generator.Enabled) {
				generator.DisableGenerator();
			}else {
				generator.EnableGenerator();
			}
		}


		// New directions are collected first and applied later, so each inversion reads the old
		// direction of the cell that fed it.
		var changes = new Dictionary<Cell, Direction?>();
		
		for (var i = waterLevel; i < waterLevel + addLevel; i++) {
			foreach (var cell in GetRow(i)) {
				if (cell.PrevHighPriorityCell == null) {
					changes.Add(cell, cell.Direction.Invert());
				}else {
					changes.Add(cell, cell.PrevHighPriorityCell.Direction.Invert());
				}
				
			}
		}
		
		var changedPositions = changes.Keys.Select(y => y.Position).ToList();
		var changedPortals = _portals.Where(x => changedPositions.Contains(x.Position)).ToList();


		// When both ends of a pair are flooded, both swap type and the partner is removed from the
		// list so it is not flipped back. When only one end is, it is disabled if its partner is
		// enabled, otherwise flipped and enabled.
		for (int i = 0; i < changedPortals.Count; i++) {
			var portal = changedPortals[i];
			if (changedPortals.Contains(portal.OtherPathwayPortal)) {
				portal.Type = portal.Type.Invert();
				portal.OtherPathwayPortal.Type = portal.OtherPathwayPortal.Type.Invert();
				changedPortals.Remove(portal.OtherPathwayPortal);
				continue;
			}
			
			if (portal.OtherPathwayPortal.Enabled) {
				portal.Enabled = false;
			}else {
				portal.Type = portal.Type.Invert();
				portal.OtherPathwayPortal.Type = portal.OtherPathwayPortal.Type.Invert();
				portal.Enabled = true;
			}
		}
		
		foreach (var kv in changes) {
			kv.Key.Direction = kv.Value;
		}
		
		// The boundary moves before ReassociateCells so OnOneSide already separates the new water
		// rows.
		nextWaterLevel = waterLevel + addLevel;
		ReassociateCells();

		// The row just above the water and the row just below must not exchange items, so any
		// remaining link between them and the flooded cells is removed.
		var topSideCells = GetRow(waterLevel + addLevel).ToList();
		
		foreach (var cell in topSideCells) {
			if (cell.NextHighPriorityCell != null && changes.ContainsKey(cell.NextHighPriorityCell)) {
				cell.NextHighPriorityCell = null;
			}
			if (cell.PrevHighPriorityCell != null && changes.ContainsKey(cell.PrevHighPriorityCell)) {
				cell.PrevHighPriorityCell = null;
			}
			
			cell.NextLowPriorityCells.RemoveAll(x => changes.ContainsKey(x));
			cell.PrevLowPriorityCells.RemoveAll(x => changes.ContainsKey(x));
		}
		
		var bottomSideCells = GetRow(waterLevel + addLevel - 1);
		
		foreach (var cell in bottomSideCells) {
			if (cell.NextHighPriorityCell != null && topSideCells.Contains(cell.NextHighPriorityCell)) {
				cell.NextHighPriorityCell = null;
			}
			if (cell.PrevHighPriorityCell != null && topSideCells.Contains(cell.PrevHighPriorityCell)) {
				cell.PrevHighPriorityCell = null;
			}
			
			cell.NextLowPriorityCells.RemoveAll(x => topSideCells.Contains(x));
			cell.PrevLowPriorityCells.RemoveAll(x => topSideCells.Contains(x));
		}
		
		VisualizeWater(waterLevel, addLevel);
		VisualizeItemsInWater(waterLevel, addLevel);

		waterLevel = waterLevel + addLevel;

		// The full-water sound plays only when this rise fills the last row and the queued flag
		// allowed it.
		if (callSoundIfWaterAchievedMaxLevel && waterLevel == totalRows) {
			SoundController.PlaySound(AudioClipName.blanket_full);
		}
	}

	/// <summary>
	/// Scans every cell for the row number; the order follows dictionary enumeration.
	/// </summary>
	IEnumerable<Cell> GetRow(int rowNumber)
	{
		var row = new List<Cell>();
		foreach (var kv in this._cells) {
			if (kv.Key.Row == rowNumber) {
				row.Add(kv.Value);
			}
		}
		return row;
	}

	bool RowHasCells(int rowNumber)
	{
		return GetRow(rowNumber).Any();
	}

	/// <summary>
	/// Water rises row by row. Each row's coroutine first finds the nearest lower row with cells,
	/// waits until all of those show water, then sets water on its own row and removes the wave
	/// heads from the row below.
	/// </summary>
	IEnumerator VisualizeWater(int level)
	{
		var prevCells = GetCells().Where(cell => cell.Position.Row == level - 1).ToList();
		var tempLevel = level;

		while (prevCells.Count == 0) {
			tempLevel--;
			prevCells = GetCells().Where(cell => cell.Position.Row == tempLevel - 1).ToList();

			if (tempLevel < 1) {
				tempLevel = 0;
				break;
			}
		}

		// Row 0, or a row with no occupied row below it, does not wait.
		while (tempLevel > 0 && prevCells.Count > 0 && prevCells.Any(cell => !cell.IsWaterSet)) {
			yield return null;
		}

		var cells = GetCells().Where(cell => cell.Position.Row == level);

		foreach (var cell in cells) {
			cell.SetWaterLevel(level);
		}

		prevCells.ForEach(cell => cell.RemoveWaterHead());
	}

	/// <summary>
	/// One coroutine per newly flooded row; they start together and order themselves through the
	/// waiting above.
	/// </summary>
	void VisualizeWater(int oldLevel, int addLevel)
	{
		for (var i = oldLevel; i < oldLevel + addLevel; i++) {
			StartCoroutine(VisualizeWater(i));
		}
	}

	/// <summary>
	/// Animates items in every flooded visible row, old and new, from the bottom up and 0.1 s
	/// apart; rows without visible cells are skipped, so they add no delay.
	/// </summary>
	private void VisualizeItemsInWater(int oldLevel, int addLevel)
	{
		var currentCells = Game.field.GetLocalCells();
		var cellsPerRow = new List<Cell[]>();
		for(var i = 0; i < oldLevel + addLevel; i ++) {
			var temp = currentCells.Where(cell => cell.Position.Row == i).ToArray();

			if(temp.Length > 0) {
				cellsPerRow.Add(temp);
			}
		}
		var delay = RESPAWN_ITEM_DELAY_SECONDS;
		
		RowsVisualizing(cellsPerRow, null, delay);
	}

	/// <summary>
	/// Cells with honey, and hidden items, are not animated. finished goes only with the last row.
	/// </summary>
	private void RowsVisualizing(List<Cell[]> rows, Action finished, float delayBetweenRows)
	{
		var delayBetween = delayBetweenRows;

		DelayedListAction(rows, (row, finish) => 
		                  {
			for(var j = 0; j < row.Count(); j ++) {
				var cell = row[j];
				var item = cell.CurrentItem;
				
				var containsCellTypeHoney = cell.ContainsCellType(CellType.Honey);
				if (!containsCellTypeHoney && item != null && item.gameObject.activeSelf) {
					item.Animator.AnimateWater();
				}
			}
			if (finish != null) {
				finish();
			}
		}, finished, false, delayBetween);
	}

	IEnumerator BubblesGoGoMotherfucker() {
		yield break;
	}

	/// <summary>
	/// The manager picks a column, with -1 meaning none. Effects then climb that column from the
	/// bottom through flooded visible cells that have a left neighbour, 0.9 s apart, and the bubble
	/// is released after the last one.
	/// </summary>
	void BubblesGoGo() {		
		int col = WaterBubblesManager.Instance.GenerateBubble(_game.field.ColumnsCount, waterLevel);
		if(col == -1) {
			return;
		}

		//ADD BUBBLES
		Action bubblesFinished = () => {
			WaterBubblesManager.Instance.RemoveBubble(col);
		};

		var phaseCells = GetCells().Where(cell => cell.Position.Col == col && cell.Position.Row < waterLevel && CellIsLocal(cell) && GetCell(new Position(cell.Position.Col - 1, cell.Position.Row)) != null).OrderBy(x => x.Position.Row).ToList();

		DelayedListAction(phaseCells, (cell, finish) => {
			BubblesEffect(cell);

			if(finish != null) {
				finish();
			}
		}, bubblesFinished, false, 0.9f);
	}
	
	/// <summary>
	/// Each effect is tracked for its one-second life so RemoveWaterBubblesEffects can stop any
	/// still running.
	/// </summary>
	void BubblesEffect(Cell cell)
	{
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.WaterBubblesEffect, cell.Position, false).GetComponent<BaseEffect>();
		effect.Init(1);
		
		waterBubblesEffects.Add(effect);
		
		RunDeferred(1f, () => {
			waterBubblesEffects.Remove(effect);
		});
	}

	void RemoveWaterBubblesEffects()
	{
		WaterBubblesManager.Instance.RemoveBubbles();
		waterBubblesEffects.ForEach(i => i.Deinit());
		waterBubblesEffects.Clear();
	}

	/// <summary>
	/// True clears running bubbles and blocks new ones; false only lifts the block.
	/// </summary>
	void BlockBubblesEffect(bool value)
	{
		if (value)
			RemoveWaterBubblesEffects();
		WaterBubblesManager.Instance.BlockGeneration(value);
	}

	/// <summary>
	/// Sets the goal counter
	/// </summary>
	public void SetGoalCounter(int goalsLeft)
	{
		SingleScript<SceneGuiGame>.Instance.SetGoals(goalsLeft);
	}

	/// <summary>
	/// Decreases the goal counter
	/// </summary>
	public void DecreaseGoalCounter()
	{
		SingleScript<SceneGuiGame>.Instance.DecreaseGoals();
	}
	
	public void SetGoal(GoalInfo.GoalType type, int goalsLeft)
	{
		SetGoalCounter(goalsLeft);
		SingleScript<SceneGuiGame>.Instance.SetGoalIcon(type);
	}

	/// <summary>
	/// Sets the item for passed cell parameter
	/// </summary>
	public void SetItemForCell(Cell cell, Item item, bool forced = false)
	{
		// Outside a forced call, writes during a shuffle or swap are dropped, since those phases
		// move items by their own bookkeeping.
		if (!forced) {
			if (_shufflingNow || swappingItemsNow) {
				return;
			}
		}

		cell.CurrentItem = item;

		// Adds or replaces the mapping, so repeated calls for one cell keep a single entry.
		if(!_itemsInCells.ContainsKey(cell)) {
			_itemsInCells.Add(cell, item);
		}else {
			_itemsInCells[cell] = item;
		}

		if (_game.goal is LiftBubblesGoal) {
			_shouldCheckBubblesGoal = true;
		}

		// When the item cannot continue along the straight path, the cell stops it; items with
		// somewhere to go keep falling through.
		if(cell.NextHighPriorityCell == null || !cell.NextHighPriorityCell.CanPullItem()) {
			cell.StopItem();
		}
	}
	
	/// <summary>
	/// Ignored during a shuffle or swap, and only clears the cell if it still holds this exact
	/// item.
	/// </summary>
	public void RemoveItemFromCell(Cell cell, Item item)
	{
		if (_shufflingNow || swappingItemsNow) {
			return;
		}

		if (cell.CurrentItem == item) {
			cell.CurrentItem = null;
			_itemsInCells[cell] = null;
		}
	}
	
	/// <summary>
	/// Called by moving items through the static hook. Once the item is registered in its target
	/// cell and within one step of its centre, it either stops or is handed to the next cell: the
	/// straight link first, else a random free diagonal.
	/// </summary>
	public void CheckCellCenterCrossed(Item item) {
		var targetCell = item.TargetCell;
		
		if (targetCell == null) {
			return;
		}

		// An item still registered in another local cell is removed from there first, so it
		// occupies at most one cell.
		var itemCell = GetCellByItem(item);

		Cell cellWhereAnotherItemIsLocated = null;
		var cells = Game.field.GetLocalCells();
		for (int i = 0; i < cells.Count; i++) {
			if (cells[i].CurrentItem == item && cells[i] != targetCell) {
				cellWhereAnotherItemIsLocated = cells[i];
				break;
			}
		}

		if (cellWhereAnotherItemIsLocated != null) {
			RemoveItemFromCell(cellWhereAnotherItemIsLocated, item);
			itemCell = GetCellByItem(item);
		}

		// Nothing more happens until the item is registered in the cell it is heading for.
		if (targetCell != itemCell) return;
		
		// Within one step of the centre counts as crossed, so fast items cannot overshoot without
		// noticing.
		if (Vector3.Distance(targetCell.transform.position, item.transform.position) < item.Speed) {
			item.CrossedCenterOfCell = true;
		}	
		
		if (item.CrossedCenterOfCell ) {
			targetCell.IncomingItem = null;

			var initialCell = item.InitialCell;
			if (initialCell != null && initialCell.OutgoingItem == item) {
				initialCell.OutgoingItem = null;
			}
			
			if (item.IsStopping)
			{
				item.StopMoving(targetCell);
				return;
			}
			
			var cellForPull = targetCell.NextHighPriorityCell;
			
			if (cellForPull == null || !cellForPull.CanPullItem()) {
				
				var lowPriorityCells = targetCell.NextLowPriorityCells.Where(x => x.CanPullItem()).ToList();
				if (lowPriorityCells.Count > 0) {
					cellForPull = lowPriorityCells[UnityEngine.Random.Range(0, lowPriorityCells.Count())];
				}
			}
			
			if (cellForPull != null) {
				var targetCellPos = targetCell.Position;
				var cellForPullPos = cellForPull.Position;

				// A next cell more than one step away is a portal exit. The item is teleported to
				// the cell just behind the exit, against the exit's direction, and enters from
				// there. With an exit at (7,1) flowing down, it reappears at (7,2).
				if (Mathf.Abs(targetCell.Position.Row - cellForPullPos.Row) > 1 ||
				    Mathf.Abs(targetCell.Position.Col - cellForPullPos.Col) > 1)
				{
					targetCellPos = cellForPullPos.IdentityMove(cellForPull.Direction.Invert());
					item.TeleportToPosition(GetBoardCoordinates(targetCellPos));
				}
				
				cellForPull.IncomingItem = item;
				item.ChangeDirection(targetCellPos.GetDirectionToPosition(cellForPull.Position), cellForPull, targetCell);
			} else {
				item.StopMoving(targetCell);
			}
		}
	}

	/// <summary>
	/// Creates the item.
	/// </summary>
	public void CreateItem(ItemInfoState itemState)
	{
		// Flash and rubber items never have a colour. The item is placed straight into its cell
		// with no fall, and the cell must exist.
		if (itemState.SpecialType == SpecialItemType.Flash || itemState.SpecialType == SpecialItemType.Rubber) {
			itemState.Type = ItemType.None;
		}

		var item = InstantiateItem(itemState.Type, itemState.SpecialType, itemState.ReadyForAction, itemState.SpecialItemTypeParam);
		var coordinates = GetBoardCoordinates(itemState.Col, itemState.Row);

		item.transform.localPosition = coordinates;
		_items.Add(item);
		
		var cell = GetCell(itemState.Col, itemState.Row);

		if (_itemsInCells.ContainsKey(cell)) {
			_itemsInCells[cell] = item;
		}else {
			_itemsInCells.Add(cell, item);
		}

		cell.CurrentItem = item;
		cell.CurrentItem.CurCell = cell;
	}

	/// <summary>
	/// New items start at the generator's start position, usually hidden by the mask. They are
	/// recorded as the generator's pending item and travel into the target cell along its
	/// direction.
	/// </summary>
	void GenerateItem(GenerateItemInfo info, Generator generator)
	{
		var item = InstantiateItem(info.ItemInfoState.Type, info.ItemInfoState.SpecialType, info.ItemInfoState.BigBoom, info.ItemInfoState.SpecialItemTypeParam);
		item.GeneratedThisTurn = true;

		var coordinates = GetBoardCoordinates(info.StartPosition);
		
		item.transform.localPosition = coordinates;
		_items.Add(item);

		var genFinalPosition = new Position(info.ItemInfoState.Col, info.ItemInfoState.Row);
		// A bottle landing outside the visible field hands its bottle status to the item of a
		// random cell next to the visible field, giving it a random colour if it had none, and
		// becomes plain itself.
		if (item.SpecialType == SpecialItemType.Bottle && !this.Game.field.IsInLocal(genFinalPosition)) {
			var cellForBottle = this.FindCellForBottle();
			if (cellForBottle != null) {
				var prevItem = cellForBottle.CurrentItem;
				if (prevItem != null) {
					item.SetType(SpecialItemType.None, item.Type);
					prevItem.SetType(SpecialItemType.Bottle, prevItem.Type == ItemType.None ? this.GetRandomItemType() : prevItem.Type);
				}
			}

		}


		// Marks the generator busy; GenerateItems skips generators with a pending item.
		generator.currentItem = item;
		var cell = GetCell(genFinalPosition);
		cell.IncomingItem = item;

		var direction = cell.Direction.ToExtendedDirection();
		item.StartMoving(direction, cell);

		SoundController.PlaySound(AudioClipName.new_item_appear);
	}

	/// <summary>
	/// Random cell next to the visible field, or null when there is none.
	/// </summary>
	Cell FindCellForBottle()
	{
		var cells = this.Game.field.FindCellsNextToVisibleField();

		if(cells.Length == 0) {
			return null;
		}

		return cells[UnityEngine.Random.Range(0, cells.Length)];
	}

	/// <summary>
	/// Instantiates the item.
	/// </summary>
	/// <returns>The new item.</returns>
	/// <param name="itemType">Item type.</param>
	/// <param name="specialType">Special type.</param>
	/// <param name="goingToBomb">IsGoingToBomb.</param>
	Item InstantiateItem(ItemType itemType, SpecialItemType specialType, bool goingToBomb, object specialTypeParam)
	{
		// The item is parked far off screen until the caller sets its real position, so it never
		// flashes at the board origin.
		var item = Instantiate(GameItem);
		
		item.transform.parent = ItemsRoot;
		item.transform.localPosition = new Vector3(int.MaxValue, int.MaxValue, 0);
		item.SetType(specialType, itemType, specialTypeParam);

		if (goingToBomb) {
			GoingToBombEffect(item);
		} 

		return item;
	}
	
	/// <summary>
	/// The bear is centred at the mean board coordinates of its cells, and horizontal bears are
	/// rotated -90 degrees around z.
	/// </summary>
	public void DrawBear(Position bearPosition, List<Position> arrangement, int size, bool isVertical)
	{
		var center = Vector3.zero;

		for (int i = 0; i < arrangement.Count; i++) {
			center += GetBoardCoordinates(arrangement[i]);
		}

		center /= arrangement.Count;
		
		var goal = Instantiate(GameGoal);
		goal.transform.parent = GoalsRoot;
		goal.transform.localPosition = center;
		if(!isVertical) {
			goal.transform.localRotation = Quaternion.Euler(goal.transform.rotation.eulerAngles.x, goal.transform.rotation.eulerAngles.y, -90);
		}
		goal.SetGoalType(GoalInfo.GoalType.Bear);
		goal.SetBearSize((BearSizeType)size, Item.SIZE);
		_goalItems.Add(new KeyValuePair<Position, Goal>(bearPosition, goal));
	}
	
	/// <summary>
	/// Any item on a honey bear's cell is deleted, since the bear occupies it.
	/// </summary>
	public void DrawHoneyBear(Position position)
	{
		var goal = Instantiate(GameGoal);
		var coordinates = GetBoardCoordinates(position);
		goal.transform.parent = GoalsRoot;
		goal.transform.localPosition = coordinates;
		goal.SetGoalType(GoalInfo.GoalType.HoneyBear);
		_goalItems.Add(new KeyValuePair<Position, Goal>(position, goal));
		
		var item = GetItemByPosition(position);
		
		if (item != null) {
			DeleteItem(item);
		}
	}
	
	/// <summary>
	/// Both bear kinds are removed with a goal-done effect; each position must match exactly one
	/// goal entry.
	/// </summary>
	public void DeleteBear(Position position)
	{
		DeleteBearGoalEffect(position);
	}
	
	public void DeleteHoneyBear(Position position)
	{
		DeleteHoneyBearGoalEffect(position);
	}

	public GoalInfo GetGameInfoForDebug(int score, bool isWin)
	{
		return _game.GetGameGoalsInfoForDebug(score, isWin);
	}

	/// <summary>
	/// The timer's fire handler plays a hint for the current suggestion types.
	/// </summary>
	public void SuggestionTimerFiredEventHandler() {
		PlaySuggestedMatch(CurrentSuggestionType);
	}

	/// <summary>
	/// Plays a found hint; when hints are off nothing happens, and a null hint is only logged.
	/// </summary>
	public void PlaySuggestedMatch(SuggestionInfo suggestionInfo) {
		if (!showSuggestions) {
			return;
		}

		if (suggestionInfo != null) {
			uiMatchSuggestor.PlaySuggestedMatch (suggestionInfo);
		}else {
			Debug.LogError("CANT SHOW NULL SUGGESTED INFO");
		}
	}

	/// <summary>
	/// Returns the hint that was searched for, or null without searching when hints are off.
	/// </summary>
	public SuggestionInfo PlaySuggestedMatch(ISuggestionType[] suggestionType)
	{
		if (!showSuggestions) {
			return null;
		}

		var suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(suggestionType);
		
		PlaySuggestedMatch(suggestionInfo);

		return suggestionInfo;
	}
	
	/// <summary>
	/// Has no effect while SuggestionsCanBeStopped is false. Otherwise it stops the countdown,
	/// optionally restarts it, and hides any shown hint.
	/// </summary>
	public void StopSuggestedMatch(bool shouldStartNew) {

		if (!SuggestionsCanBeStopped) {
			return;
		}

		suggestionTimer.StopTimer();
		if(shouldStartNew) {
			suggestionTimer.StartTimer(SUGGESTION_DELAY);
		}
		uiMatchSuggestor.HideSuggestedMatch();
	}
	#region coords wrappers	good thing
	/// <summary>
	/// Computes the world position of <see cref="GameObject"/> instance that represents this <see cref="Position"/> instance.
	/// </summary>
	/// <returns>The world position.</returns>
	public Vector3 GetBoardCoordinates(Position position)
	{
		return GetBoardCoordinates(position.Col, position.Row);
	}

	/// <summary>
	/// Computes the world position of <see cref="GameObject"/> instance that represents this <see cref="Position"/> instance.
	/// </summary>
	public Vector3 GetBoardCoordinates(float col, float row) {
		// Takes floats so half-cell positions can be placed, as ItemSwipeEffect and
		// GetPositionForCamera do.
		return new Vector3(-_offsetX + col * Item.SIZE, -_offsetY + row * Item.SIZE, 0);
	}

	/// <summary>
	/// Computes a <see cref="Position"/> instance from this <see cref="GameObject"/> position (local)
	/// </summary>
	public Position GetPositionByBoardCoords(Vector3 boardCoordinates) {
		// Wrapper that lets the ref overload allocate the result.
		Position rez = null;
		GetPositionByBoardCoords(boardCoordinates, ref rez);
		return rez;
	}

	/// <summary>
	/// Computes a <see cref="Position"/> instance from this <see cref="GameObject"/> position (local)
	/// </summary>
	public void GetPositionByBoardCoords(Vector3 boardCoordinates, ref Position rez) {
		// Inverse of GetBoardCoordinates rounded to the nearest cell by adding half a cell before
		// flooring. On a board 8 wide, x of -4 cells gives column 0, and -3.5 cells is where
		// column 1 begins.
		if (rez == null) {
			rez = new Position();
		}
		rez.Col = Mathf.FloorToInt((boardCoordinates.x + _offsetX + Item.SIZE * 0.5f) / Item.SIZE);
		rez.Row = Mathf.FloorToInt((boardCoordinates.y + _offsetY + Item.SIZE * 0.5f) / Item.SIZE);
	}

	// world -> local
	/// <summary>
	/// Returns <see cref="Position"/> by world coords
	/// </summary>
	public Position GetPositionByWorldCoords(Vector3 worldCoordinates) {
		// World points are first brought into the board's local space, so the board may be moved
		// in the scene.
		return GetPositionByBoardCoords(transform.InverseTransformPoint(worldCoordinates));
	}
	
	/// <summary>
	/// Computes a <see cref="Position"/> instance from this <see cref="GameObject"/> position (world)
	/// </summary>
	public void GetPositionByWorldCoords(Vector3 worldCoordinates, ref Position rez) {
		GetPositionByBoardCoords(transform.InverseTransformPoint(worldCoordinates), ref rez);
	}

	// screen -> local
	/// <summary>
	/// Returns <see cref="Position"/> by screen coords
	/// </summary>
	public Position GetPositionByScreenCoords(Vector3 screenCoordinates) {
		return GetPositionByWorldCoords(BoardCamera.ScreenToWorldPoint(screenCoordinates));
	}
	
	/// <summary>
	/// Computes a <see cref="Position"/> instance from this <see cref="GameObject"/> position by screen point
	/// </summary>
	public void GetPositionByScreenCoords(Vector3 screenCoordinates, ref Position rez) {
		GetPositionByWorldCoords(BoardCamera.ScreenToWorldPoint(screenCoordinates), ref rez);
	}

	/// <summary>
	/// Returns <see cref="Position"/> by viewport coords
	/// </summary>
	public Position GetPositionByViewportCoords(Vector3 viewportCoordinates) {
		return GetPositionByWorldCoords(BoardCamera.ViewportToWorldPoint(viewportCoordinates));
	}

	/// <summary>
	/// A UI-camera world point is turned into screen space and then read through the board camera.
	/// </summary>
	public Position GetPositionByUICoordinates(Vector3 position) {
		return GetPositionByScreenCoords(UICamera.WorldToScreenPoint(position));
	}

	/// <summary>
	/// Computes a <see cref="Position"/> instance from this <see cref="GameObject"/> position (viewport)
	/// </summary>
	public void GetPositionByViewportCoords(Vector3 viewportCoordinates, ref Position rez) {
		GetPositionByWorldCoords(BoardCamera.ViewportToWorldPoint(viewportCoordinates), ref rez);
	}

	/// <summary>
	/// Positions to UI coordinates. Fired in gui game top buttons
	/// </summary>
	public Vector3 GetUICoordinates(Position position)
	{
		return GetUICoordinates(position.Col, position.Row);
	}

	/// <summary>
	/// Board coordinates become world space by adding the board's position, then go through the
	/// board camera's screen and back out through the UI camera.
	/// </summary>
	public Vector3 GetUICoordinates(float col, float row) {
		Vector3 boardCoordinates = GetBoardCoordinates(col, row);
		boardCoordinates += transform.position;
		return TranslateBoardToUICoordinates(boardCoordinates);
	}

	public Vector3 TranslateBoardToUICoordinates(Vector3 position) {
		return UICamera.ScreenToWorldPoint(BoardCamera.WorldToScreenPoint(position));
	}

	public Vector3 ItemPositionToUI(Item item) {
		return TranslateBoardToUICoordinates(item.transform.position);
	}

	#endregion

	/// <summary>
	/// Ignores taps on empty cells, on the already selected item and on untouchable items. It
	/// clears the old highlight, records the screen position, calls finished, then adds an endless
	/// highlight anchored to the item's cell.
	/// </summary>
	public void ItemSelectEffect(Vector2 targetPosition, Action finished)
	{
		Item item = GetItemByPosition(targetPosition);
		Item selectedItem = GetItemByPosition(selectedItemPosition);

		if(item == null || selectedItem == item || !item.CanBeTouched) {
			return;
		}

		ItemUnselect();

		var pos = GetPositionByItem(item);
		
		selectedItemPosition = targetPosition;
		
		if (finished != null) {
			finished();
		}
		
		itemSelectionEffect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.ItemSelection, pos, false).GetComponent<PositionAnchoredEffect>();
		itemSelectionEffect.Init(float.MaxValue);
		itemSelectionEffect.SetAnchor(pos);
	}
	
	/// <summary>
	/// Nothing to do without a highlight; otherwise the selection is cleared and the highlight
	/// ended.
	/// </summary>
	public void ItemUnselect()
	{
		if(itemSelectionEffect == null) {
			return; 
		}
		selectedItemPosition = Vector2.zero;
		itemSelectionEffect.Deinit();
	}

	/// <summary>
	/// The swipe effect sits half a cell toward the target and is rotated to face it; a
	/// non-adjacent pair shows nothing.
	/// </summary>
	void ItemSwipeEffect(Position item, Position moveTo)
	{
		float currentCol = item.Col;
		float currentRow = item.Row;
		Quaternion angle;
		var swipeDirection = GetSwipeDirection(item, moveTo);
		
		if (swipeDirection == Vector2.left) {
			currentCol -= 0.5f;
			angle = Quaternion.Euler(0, 0, 0);
		} else if (swipeDirection == Vector2.right) {
			currentCol += 0.5f;
			angle = Quaternion.Euler(0, 0, 180);
		} else if (swipeDirection == Vector2.up) {
			currentRow += 0.5f;
			angle = Quaternion.Euler(0, 0, -90);
		} else if (swipeDirection == Vector2.down) {
			currentRow -= 0.5f;
			angle = Quaternion.Euler(0, 0, 90);
		} else {
			return;
		}
		
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.ItemSwipeEffect, currentCol, currentRow, true);
		
		effect.rotation = angle;
		
		var baseEffect = effect.GetComponent<BaseEffect>();
		baseEffect.Init(1);
	}
	
	/// <summary>
	/// Screen overload: both points are mapped to grid cells and compared there.
	/// </summary>
	Vector2 GetSwipeDirection(Vector2 firstPos, Vector2 secondPos)
	{		
		var firstBoardPosition = GetPositionByScreenCoords(firstPos);
		var secondBoardPosition = GetPositionByScreenCoords(secondPos);
		
		return GetSwipeDirection(firstBoardPosition, secondBoardPosition);
	}
	
	/// <summary>
	/// Only orthogonal neighbours give a direction: (3,4) to (4,4) is right, (3,4) to (5,4) or
	/// (4,5) is zero.
	/// </summary>
	Vector2 GetSwipeDirection(Position firstItem, Position secondItem)
	{
		if (firstItem == null || secondItem == null) {
			return Vector2.zero;
		}
		
		if (secondItem.Row == firstItem.Row) {
			if (secondItem.Col - firstItem.Col == 1) {
				return Vector2.right;
			}
			
			if (secondItem.Col - firstItem.Col == -1) {
				return Vector2.left;
			}
			
			return Vector2.zero;
		}
		
		if (secondItem.Col == firstItem.Col) {
			if (secondItem.Row - firstItem.Row == 1) {
				return Vector2.up;
			}
			
			if (secondItem.Row - firstItem.Row == -1) {
				return Vector2.down;
			}
			
			return Vector2.zero;
		}
		
		return Vector2.zero;
	}

	/// <summary>
	/// Uses the item's CurCell when set, otherwise looks for a visible cell holding the item.
	/// </summary>
	public bool ItemIsLocal(Item item) {
		if (item == null) {
			return false;
		}

		var local = _game.field.GetLocalCells();

		if(item.CurCell != null) {
			return local.Any(x => item.CurCell == x);
		}

		return local.Any(x => x.CurrentItem == item);
	}

	public bool CellIsLocal(Cell cell) {
		if (cell == null) {
			return false;
		}
		
		return _game.field.IsInLocal(cell.Position);
	}

	public bool IsPositionLocal(Position position) {
		return _game.field.IsInLocal(position);
	}

	/// <summary>
	/// Activates cell item, located on <see cref="Cell"/> passed. Additionaly activates a neighbor items if <c>simpleMatch</c> is false.
	/// </summary>
	/// <param name='item'>
	/// An item.
	/// </param>
	/// <param name='simpleMatch'>
	/// Simple match.
	/// </param>
	/// <param name='useSecondActivate'>Used by rubber <see cref="Behavior.RubberBehavior"/> when an item is moving over other; for a proper item animation</param>
	/// <param name="matchModificators">Used by the LetterLikeBehavior only</param>
	public bool ActivateItem(Item item, bool simpleMatch = false, bool forceActivation = false, bool useSecondActivate = false, IEnumerable<IMatchModificator> matchModificators = null)
	{
		// Returns whether the item's cell held an item, or true when forced activation fired the
		// item directly.
		var itemExists = false;
		var cell = GetCellByItem(item);
		
		// Matched-item statistics skip rubber items and caged cells.
		if (cell != null && cell.CurrentItem != null && cell.CurrentItem.SpecialType != SpecialItemType.Rubber && !cell.ContainsCellType(CellType.Cage)) {
			SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(cell.CurrentItem);

		}
		
		if (cell != null) {
			itemExists = cell.CurrentItem != null;
			var activJustCell = cell.ContainsCellType(CellType.Cage) || cell.ContainsCellType(CellType.Honey) || item.SpecialType == SpecialItemType.Rubber;
			cell.ActivateCell(simpleMatch ? ActivateCellType.SimpleMatch : ActivateCellType.InMatch, Goal, useSecondActivate, matchModificators);
			
			// Neighbours are hit only when the item really activates for the first time and its
			// cell is not a cage, honey or rubber cell. A simple match hits them as near-item,
			// otherwise as near-match.
			if (!(activJustCell)
			    && !item.IsSecondTime
				&& item.IsActivating)
			{
				foreach (var neighboureCell in GetNeighbourCells(cell.Position))
				{
					neighboureCell.ActivateCell(simpleMatch ? ActivateCellType.NearItem : ActivateCellType.NearMatch, Goal);
				}
			}
		}
		
		// Forced activation fires an item that is not in a cell, or one still moving and not yet
		// activating.
		if (forceActivation) {
			if (!itemExists || item.IsMoving && !item.IsActivating) {
				if (item == null) return false;
				item.ActivateItem();
				return true;
			}
		}
		
		return itemExists;
	}
	
	/// <summary>
	/// Turns off the light of whatever is selected now, then lights the lollipop button; any type
	/// other than the simple lollipop lights the X button.
	/// </summary>
	void BoosterSelectedEffect()
	{
		UnselectBooster();
		var type = (CurrentBooster == BoosterType.LollipopBoost) ? BoosterType.LollipopBoost : BoosterType.LollipopXBoost;
		SingleScript<SceneGuiGame>.Instance.SetBoosterLightEffectState(type, true);
	}
	
	void UnselectBooster()
	{
		SingleScript<SceneGuiGame>.Instance.SetBoosterLightEffectState(CurrentBooster, false);
	}

	/// <summary>
	/// The three destroy helpers show their UI effect at the item's screen spot, then hand the item
	/// to DestroyItem with the default delay.
	/// </summary>
	public void DestroySingleItem(Item item) {
		SSingleton<BoardEffects>.I.DestroySingleItemEffect(item.Type, ItemPositionToUI(item));
		DestroyItem(item, MIN_DELAY_TO_DESTROY_ITEM_SECONDS);
	}

	public void DestroyTimerBomb(Item item) {
		SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(item.SpecialType);
		SSingleton<BoardEffects>.I.DestroyTimerBombEffect(item.Type, ItemPositionToUI(item), (int)item.SpecialTypeParam);
		DestroyItem(item, MIN_DELAY_TO_DESTROY_ITEM_SECONDS);
	}

	public void DestroyRubber(Item item) {
		SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(item.SpecialType);
		SSingleton<BoardEffects>.I.DestroyRubberEffect(ItemPositionToUI(item));
		DestroyItem(item, MIN_DELAY_TO_DESTROY_ITEM_SECONDS);
	}

	/// <summary>
	/// Items already being destroyed, waiting to act or mid-bomb are left alone. Others are hidden
	/// at once and deleted after the delay, so they still occupy their cell meanwhile.
	/// </summary>
	public void DestroyItem(Item item, float delay = MIN_DELAY_TO_DESTROY_ITEM_SECONDS) {
		if (item.IsDestroying) {
			return;
		}
		if (item.IsReadyForAction) {
			return;
		}
		if (item.IsBombing) {
			return;
		}

		item.IsDestroying = true;

		StartCoroutine(WaitFor(delay, DeleteItem, item));
		if (item != null && item.gameObject != null) {
			item.gameObject.SetActive(false);
		}
	}

	#region Global<->Local wrappers to pricise boarders detection

	/// <summary>
	/// Converts a local <see cref="Position"/> to global
	/// </summary>
	public Position PositionToGlobal(Position position) {
		// Conversions between the visible (local) and whole-board (global) grid are done by the
		// model's game board.
		return _game.gameBoard.PositionToGlobal(position);
	}

	public List<Position> PositionsToGlobal(IEnumerable<Position> positions) {
		return _game.gameBoard.PositionsToGlobal(positions);
	}

	/// <summary>
	/// Converts a global <see cref="Position"/> to local
	/// </summary>
	public Position PositionToLocal(Position position) {
		return _game.gameBoard.PositionToLocal(position);
	}
	#endregion
	
	/// <summary>
	/// Returns the list of neighbour positions. All parameters are absolute.
	/// </summary>
	/// <param name="center"></param>
	/// <returns></returns>
	public IEnumerable<Position> GetNeighbourPositions(Position center)
	{
		// Orthogonal neighbours with a cell, including cells outside the visible area;
		// GetNeighbourCells is the visible-only variant.
		return new[]
		{
			new Position(center.Col-1, center.Row),
			new Position(center.Col+1, center.Row),
			new Position(center.Col, center.Row-1),
			new Position(center.Col, center.Row+1)
		}.Where(p => GetCell(p) != null);
	}
	
	/// <summary>
	/// Null in gives null out, which lets CheckExistingMatches ask for a whole-board check.
	/// </summary>
	public List<Position> PositionsToLocal(IEnumerable<Position> positions) {
		if(positions == null) {
			return null;
		}
		return positions.Select(x => PositionToLocal(x)).ToList();
	}
	
	/// <summary>
	/// The effect object is destroyed after half a second.
	/// </summary>
	public void ButterflyUnionEffect(float col, float row)
	{
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.ButterflyUnion, col, row, true);
		RunDeferred(0.5f, () => Destroy(effect.gameObject));
	}

	/// <summary>
	/// The bottle is hidden, frozen and deleted right away while the effect flies. Only a bottle
	/// goal counts it.
	/// </summary>
	public void BottleEffect(Item item) {
		SoundController.PlaySound(AudioClipName.bottle_use);
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.GoalDone, item, true);
		effect.SetParent(pBoardRoot);
		var deleteEffect = effect.GetComponent<GoalDoneEffectController>();
		deleteEffect.Init();

		item.gameObject.SetActive(false);

		item.CanMove = false;
		item.IsDestroying = true;
		
		deleteEffect.InitBottleEffect(item.Type, Goal.GoalType == GoalInfo.GoalType.Bottle, Goal.GoalType == GoalInfo.GoalType.Bottle);

		DeleteItem(item);

		if (_game.goal is DestroyBottlesGoal) {
			_game.goal.ChangeGoalsCount();
		}
	}

	/// <summary>
	/// Appears effects and destroys item, stopped on position passed.
	/// </summary>
	/// <param name="position"></param>
	public void DeleteBubbleEffect(Position position) {
		// The item is hidden and frozen at once but deleted only when the effect calls back. A
		// position without an item only plays the sound.
		SoundController.PlaySound(AudioClipName.korovka_out);
		var item = GetItemByPosition(position);
		
		if (item == null) {
			return;
		}
		var effectController = InitGoleDoneEffect(position);

		item.gameObject.SetActive(false);
		item.CanMove = false;
		item.IsDestroying = true;

		effectController.InitEffect(GoalInfo.GoalType.Bubble, true, () => DeleteItem(item));
	}

	/// <summary>
	/// Appears effects and destroys bear, stopped on position passed.
	/// </summary>
	/// <param name="position"></param>
	void DeleteBearGoalEffect(Position position)
	{
		// Plays the rescue effect at the bear's UI position with its scale and orientation, then
		// destroys the bear and forgets it.
		var cell = _goalItems.Single(p => p.Key.Equals(position));
		var vertical = cell.Value.IsVertical();
		SoundController.PlaySound(AudioClipName.bear_saved);
		var scale = cell.Value.GetScale();

		var effectController = InitGoleDoneEffect(position);

		effectController.InitBearEffect(TranslateBoardToUICoordinates(cell.Value.transform.position),scale, vertical);


		Destroy(cell.Value.gameObject);

		_goalItems.Remove(cell);
	}

	/// <summary>
	/// Appears effects and destroys honey bear, stopped on position passed.
	/// </summary>
	/// <param name="position"></param>
	void DeleteHoneyBearGoalEffect(Position position)
	{
		// Honey-bear variant: effect at the cell, then the goal object is destroyed and forgotten.
		var cell = _goalItems.Single(p => p.Key.Equals(position));

		var effectController = InitGoleDoneEffect(position);
		effectController.InitEffect(GoalInfo.GoalType.HoneyBear, true);

		Destroy(cell.Value.gameObject);

		_goalItems.Remove(cell);
	}

	/// <summary>
	/// Creates a goal-done effect at the cell, reparents it under the board root and initialises
	/// its controller.
	/// </summary>
	GoalDoneEffectController InitGoleDoneEffect(Position position)
	{
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.GoalDone, position, true);
		var effectGameObject = effect.gameObject;
		effectGameObject.transform.SetParent(pBoardRoot);
		var effectController = effectGameObject.GetComponent<GoalDoneEffectController>();
		effectController.Init();
		return effectController;
	}
	/// <summary>
	/// Adds actions for a list of arbitrary objects. Positions are taken from the left side of list.
	/// </summary>
	/// <param name="objects"> Objects and Actions </param>
	/// <param name="delayedAction"> Action with delay </param>
	/// <param name="finished"> Action occurs when the last objects action have occured</param>
	/// <param name="isRandom"> Sets order in wich actions are fired off </param>
	/// <param name="delayBetween"> Sets time beetween actions </param>
	public void DelayedListAction<T>(IList<T> objects, Action<T, Action> delayedAction, Action finished = null, bool isRandom=false, float delayBetween = RESPAWN_ITEM_DELAY_SECONDS)
	{
		// The list is copied, so callers may change theirs. The first action runs at once and each
		// later one after a growing delay: with 3 objects and 0.1 s, at 0, 0.1 and 0.2 s. finished
		// goes only to the last action, which must call it; an empty list calls it immediately.
		var temp = new List<T>();
		temp.AddRange(objects);


		var incrementalDelay = delayBetween;
		
		if (temp.Count == 0) {
			if (finished != null) {
				finished();
			}
			return;
		}

		if(delayedAction != null) {
			delayedAction(temp.PopElement(isRandom), temp.Count == 0 ? finished : null);
		}

		while (temp.Count > 0) {
			var item = temp.PopElement(isRandom);
			var finish = temp.Count == 0 ? finished : null;
			RunDeferred(incrementalDelay,() => 
			            {	
				if (delayedAction != null) {
					delayedAction(item, finish); 
				}
			});

			incrementalDelay += delayBetween;
		}
	}
	
	/// <summary>
	/// Adds the stabilized item.
	/// </summary>
	public void AddStabilizedItem(Item item)
	{
		// Resting items on a known cell queue a partial check; otherwise a full check is
		// requested.
		var cell = GetPositionByItem(item);
		
		if (cell != null) {
			PositionToCheckExistingMatches.Add(cell);
		}else {
			MatchMatchesNextFrame();
		}
	}
	
	/// <summary>
	/// LollypopPowerup effect and LollypopSimple effect
	/// </summary>
	/// <param name="cell"></param>
	public void LollipopEffect(Cell cell)
	{
		// The effect lasts 2 s. At 1.5 s the cell's item is activated as a simple match unless the
		// cell blocks moves; otherwise the cell itself is activated.
		var lollipopEffect = CreateLollipopEffect(true, cell);
		
		var currentEffect = lollipopEffect.GetComponent<LollipopEffectController>();
		currentEffect.Init(2);
		
		RunDeferred(2 - 0.5f, () => 
		            {
			if (cell.CurrentItem != null && !cell.IsBlockingMoves) {
				ActivateItem(cell.CurrentItem, true);
				
			} else {
				cell.ActivateCell(ActivateCellType.InMatch, Goal);
			}
		});
	}
	
	/// <summary>
	/// LollipopXPowerup and LollipopXSimple
	/// </summary>
	/// <param name="cell"></param>
	public void LollipopXEffect(Cell cell)
	{
		// At 1.5 s a row-and-column blast runs from the cell, and the cell is then activated in
		// case the blast left it untouched.
		var effect = CreateLollipopEffect(false, cell);
		
		var lollipopEffect = effect.GetComponent<LollipopEffectController>();
		lollipopEffect.Init(2);
		
		RunDeferred(2 - 0.5f, () => 
		            {	
			SingleScript<BoardPhysicsEffects>.I.LineAndLine(cell);
			
			//if item doesnt matched and initialized normaly by LineAndLine will be activated here

			cell.ActivateCell(ActivateCellType.InMatch, Goal);
		});
	}
	
	/// <summary>
	/// Creates <see cref="LollipopEffectController"/> for selected cell.
	/// Doesnt doing any gameplay logick.
	/// </summary>
	/// <param name="simple">Simple</param>
	/// <param name="cell">Cell</param>
	/// <returns></returns>
	public Transform CreateLollipopEffect(bool simple, Cell cell)
	{
		// Only the visual; callers schedule the gameplay.
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.Lollipop, cell.Position, true);
		
		var lollipopEffect = effect.GetComponent<LollipopEffectController>();
		
		lollipopEffect.Set(simple);
		
		return effect;
	}
	

	/// <summary>
	/// Animation of highlight for <see cref="Item"/>, that will become a <see cref="SpecialItemType.Bomb"/> after exploding other bombs.
	/// </summary>
	/// <param name="item"></param>
	public void GoingToBombEffect(Item item)
	{
		// Init is called twice, first to tint by item colour and then for an endless lifetime. The
		// effect is attached to the item and ends with it.
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.HighlightBomb, item, false);
		var colorAnimatedEffect = effect.GetComponent<ItemTypeDependedColorEffectController>();
		colorAnimatedEffect.Init(item.Type);

		colorAnimatedEffect.Init(float.MaxValue);
		item.AddChildEffect(effect);
	}

	/// <summary>
	/// Endless highlight returned to the caller, who owns its removal.
	/// </summary>
	public Transform GoingToTimerBombEffect(Item item)
	{
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.HighlightTimerBomb, item, false);
		var bombEffect = effect.GetComponent<BaseEffect>();
		bombEffect.Init(float.MaxValue);
		return effect;
	}

	/// <summary>
	/// Explodes visuals for bombs whose tick count reached 0. callback is tied to the first effect
	/// only, so it never runs when no bomb is at 0.
	/// </summary>
	public void TimerBombsExplodedEffect(Action callback) {
		SoundController.PlaySound(AudioClipName.timer_bomb_explode);
		var readyToExplodeBombs = timerBombsManager.TimerBombs.Where(x => (int)x.SpecialTypeParam == 0);
		bool isFirst = false;
		foreach (var bomb in readyToExplodeBombs) {
			bomb.DestroyChildEffects(); 
			var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.TimerBombExplode, bomb, false);
			var bombEffect = effect.GetComponent<EffectController>();
			bombEffect.Init(float.MaxValue);
			if (!isFirst) {
				bombEffect.AssociateFinishedAction(callback);
				isFirst = true;
			}
		}
	}
	
	/// <summary>
	/// The score manager removes labels sharing a position before each label is shown.
	/// </summary>
	void ScoreLabelEffect(IList<ScoreLabel> scoreLabels, int score = 0)
	{
		
		if (scoreLabels == null) {
			return;
		}
		
		SSingleton<ScoreManager>.Instance.DeleteSamePositions(scoreLabels);
		
		foreach (var scoreLabel in scoreLabels) {
			ScoreLabelEffect(scoreLabel, score);
		}
	}

	public void ScoreLabelEffectWithDelay(ScoreLabel scoreLabel, float delay, int score = 0) {
		RunDeferred(delay, () => 
		            {
			ScoreLabelEffect(scoreLabel, score);
		});
	}
	/// <summary>
	/// The score is added first. A zero result shows nothing; otherwise a label scaled by score
	/// appears, coloured by its centre type or, when that is None, by the item at the label's cell,
	/// Blue when empty.
	/// </summary>
	public void ScoreLabelEffect(ScoreLabel scoreLabel, int score = 0)
	{
		if (scoreLabel == null) {
			return;
		}
		
		scoreLabel.SetScore(score);
		var duration = 1f;
		var points = SSingleton<ScoreManager>.Instance.AddScore(scoreLabel);
		
		if (points != 0) {
			
			var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.ScoreLabel, scoreLabel.Col, scoreLabel.Row, true).gameObject;
			
			effect.transform.localScale *= SSingleton<ScoreManager>.Instance.GetScaleByScore(score);

			var scoreLabelEffect = effect.GetComponent<ScoreLabelEffect>();
			scoreLabelEffect.SetScore(scoreLabel.Score, scoreLabel.centerType == ItemType.None ? GetItemTypeByPosition(new Position((int)scoreLabel.Col, (int)scoreLabel.Row)) : scoreLabel.centerType);
			scoreLabelEffect.Init(duration);
		}
	}

	/// <summary>
	/// The attribute lets the effect be fired from the component's inspector menu. It shows a 3.85
	/// s boom at the camera centre and zooms the camera.
	/// </summary>
	[ContextMenu("KnitedBoomEffect")]
	void KnitedBoomEffect()
	{
		SoundController.PlaySound(AudioClipName.soda_crush);
		var pos = new Vector3(BoardCamera.transform.position.x, BoardCamera.transform.position.y);
		pos = TranslateBoardToUICoordinates(pos);
		
		var boomEffect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.KnitedBoom, pos, true).GetComponent<BaseEffect>();
		
		boomEffect.Init(3.85f);

		gameCameraMover.AnimateZoom();
	}

	public void DoubleButterfliesStartBoosterEffect(Action effectFinished)
	{
		var pos = new Vector3(BoardCamera.transform.position.x, BoardCamera.transform.position.y);
		pos = TranslateBoardToUICoordinates(pos);

		Effect(EffectType.ButterflyBoostEffect, pos, effectFinished, false, true, true, false);
	}
	
	/// <summary>
	/// With instantFinish, finished runs now and a destroyable effect lives 1 s. Otherwise finished
	/// runs when the effect controller ends, followed by Deinit or Destroy. Without a controller it
	/// falls back to the 1 s lifetime, and finished never runs.
	/// </summary>
	public GameObject Effect(EffectType effectType, Vector3 position, Action finished = null, bool instantFinish = true, bool destroy = true, bool uiLayer = true, bool addToCurrEffects = true)
	{
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(effectType, position, addToCurrEffects, true, uiLayer).gameObject;
		var destroyCurEffectFinished = false;
		
		var eff = effect.GetComponent<BaseEffect>();

		if(eff != null) {
			eff.Init(float.MaxValue);
		}

		if (instantFinish) {
			if (finished != null) {
				finished();
			}
		} else {
			var effectController = effect.GetComponent<EffectController>();
			if (effectController != null) {
				effectController.AssociateFinishedAction(() => {
					if (finished != null) {
						finished();
					}
					if(destroy) {
						if(eff != null) {
							eff.Deinit();
						}else{
							Destroy(effect);
						}
					}
				});
				destroyCurEffectFinished = true;
			}
		}
		
		if (destroy && !destroyCurEffectFinished) {
			if(eff != null) {
				eff.Init(1); 
			}else {
				Destroy(effect, 1f);
			}
		}

		return effect;
	}
	/// <summary>
	/// Grid-position overload: EffectsCreator supplies the matching world or UI position first.
	/// </summary>
	public GameObject Effect(EffectType effectType, Position position, Action finished = null, bool instantFinish = true, bool destroy = true, bool uiLayer = true) {
		var cellPosition = SingleScript<EffectsCreator>.I.GetEffectPosition(position, uiLayer);
		return Effect(effectType, cellPosition, finished, instantFinish, destroy, uiLayer);
	}
	
	
	/// <summary>
	/// Must retyped. Dev of crusher component doesnt use it anymore
	/// </summary>
	/// <param name="position"></param>
	public void IceExplosionEffect(Position position) {
		// One-second ice explosion at the cell.
		var effect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.IceExplosion, position, true); 
		var effectController = effect.GetComponent<BaseEffect>(); 
		effectController.Init(1);
	}

	/// <summary>
	/// Plays a two-second goal-end effect and starts the GUI goal animators.
	/// </summary>
	public void GoalEndEffect(Vector3 position) {
		var effectController = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.GoalEndEffect, position, false, true).GetComponent<BaseEffect>();
		effectController.Init(2f);

		SingleScript<SceneGuiGame>.Instance.ActivateGoalAnimators();
	}

	/// <summary>
	/// Move <see cref="Item"/>"/> to new position and executes an <see cref="Action"/> object when it reaches the (<paramref name="col"/>, <paramref name="row"/>) position.
	/// </summary>
	/// <param name="time">Move speed.</param>
	public void MoveEffect(Item item, float col, float row, Action finished, float time = ITEM_MOVE_EFFECT_DEFAULT_TIME)
	{
		// Null items are ignored; the item animates to the cell's board coordinates and calls
		// finished on arrival.
		if (item == null) {
			return;
		}
		var coordinates = GetBoardCoordinates(col, row);
		item.MoveToPosition(coordinates, finished, time, false);
	}
	
	/// <summary>
	/// Finds position of corresponding<see cref="Cell"/> by given <see cref="Item"/>
	/// </summary>
	/// <param name="item">Item</param>
	public Position GetPositionByItem(Item item)
	{
		// Null for a null item or an item in no cell.
		if (item == null) {
			return null;
		}

		var cell = GetCellByItem(item);
		
		if (cell == null) {
			return null;
		}
		
		return cell.Position;
	}
	
	/// <summary>
	/// Linear scan of all cells, returning the first holding the item.
	/// </summary>
	public Cell GetCellByItem(Item item)
	{
		if (item == null) {
			return null;
		}
		
		foreach (var cell in _cells.Values) {
			if (cell.CurrentItem == item) {
				return cell;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// First cell expecting this item, or null.
	/// </summary>
	public Cell GetCellByIncominglItem(Item item)
	{
		foreach (var cell in _cells.Values) {
			if (cell.IncomingItem == item) {
				return cell;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Screen overload; null when no item is under the point.
	/// </summary>
	public Item GetItemByPosition(Vector2 position)
	{
		var itemPos = FindItemByCoordinates(position);
		
		if (itemPos == null) {
			return null;
		}
		
		return GetItemByPosition(itemPos);
	}

	/// <summary>
	/// Null for a null position or one without a cell.
	/// </summary>
	public Item GetItemByPosition(Position position)
	{
		if (position == null) {
			return null;
		}

		if (!_cells.ContainsKey(position)) {
			return null;
		}

		return _cells[position].CurrentItem;
	}
	
	/// <summary>
	/// Orthogonal neighbours that exist and lie in the visible part; ActivateItem uses it for
	/// splash hits.
	/// </summary>
	public IEnumerable<Cell> GetNeighbourCells(Position position)
	{
		return new[]
		{	
			new Position(position.Col-1, position.Row),
			new Position(position.Col+1, position.Row),
			new Position(position.Col, position.Row-1),
			new Position(position.Col, position.Row+1)
		}.Where(p => IsPositionLocal(p) && GetCell(p) != null).Select(x => GetCell(x));
	}
	/// <summary>
	/// Get item's type by its global position
	/// </summary>
	public ItemType GetItemTypeByPosition(Position position)
	{
		// An empty cell reports Blue, not None; ScoreLabelEffect relies on this for its colour
		// fallback.
		var item = GetItemByPosition(position);
		
		if (item == null) {
			return ItemType.Blue;
		}
		
		return item.Type;
	}
	
	/// <summary>
	/// Searches only visible cells.
	/// </summary>
	public IEnumerable<Item> GetItemsByType(ItemType type)
	{
		return _game.field.GetLocalCells().Select(x => x.CurrentItem).Where(item => item != null && item.Type == type);
	}
	
	public Cell GetCell(Position position) {

		if (position == null || !_cells.ContainsKey(position))
		{
			return null;
		}

		return _cells[position]; 
	}
	
	private Cell GetCell(int col, int row) {
		return GetCell(new Position(col, row));
	}
	
	public IEnumerable<Cell> GetCells()
	{
		return this._cells.Values;
	}
	
	/// <summary>
	/// Cells of enabled generators; a generating point without a cell yields null.
	/// </summary>
	public IEnumerable<Cell> GetGeneratorCells()
	{
		return _generators.Where(x => x.Enabled).Select(x => GetCell(x.GeneratingPoint));
	}

	/// <summary>
	/// Items currently mapped to cells, so falling items not yet registered are absent.
	/// </summary>
	public IEnumerable<Item> GetItems()
	{
		return _itemsInCells.Values.Where(x => x != null);
	}

	/// <summary>
	/// The first two cells in dictionary order; with a single cell both parts are the same.
	/// </summary>
	public Pair<Cell> GetTwoDifferentCells()
	{
		var temp = GetCells().Take(2);

		return new Pair<Cell>(temp.First(), temp.Last());
	}

	/// <summary>
	/// Breadth-first flood fill from the position over visible orthogonal neighbours with the
	/// target colour, matchable cells and no blocked flash. The start is always included; from
	/// (2,2) with blue at (2,3) and (2,4), all three are returned.
	/// </summary>
	public List<Position> GetGroupForExplode(Position position, ItemType targetType)
	{
		var group = new List<Position>{position};
		
		for (int i = 0; i < group.Count; i++)
		{
			// local neighbours only
			group.AddRange(GetLineNeighbourPositions(group[i]).Where(x =>
			                                                         {
				if (group.Contains(x)) return false;
				var cell = GetCell(x);
				return cell != null && cell.CurrentItem != null 
				&& cell.CurrentItem.Type == targetType 
				&& cell.CurrentItem.Type != ItemType.None 
				&& cell.IsMatchable
				&& !(cell.CurrentItem.SpecialType == SpecialItemType.Flash 
				     && cell.IsBlockingMoves);}));
		}

		return group;
	}

	/// <summary>
	/// Yields top, bottom, right, left; with localOnly, positions outside the visible field are
	/// skipped.
	/// </summary>
	public IEnumerable<Position> GetLineNeighbourPositions(Position currentPosition, bool localOnly = true)
	{
		var topPos = new Position(currentPosition.Col, currentPosition.Row + 1);
		if(!localOnly || _game.field.IsInLocal(topPos))	{
			yield return topPos;
		}
		
		var botPos = new Position(currentPosition.Col, currentPosition.Row - 1);
		if (!localOnly || _game.field.IsInLocal(botPos)) {
			yield return botPos;	
		}
		
		var rightPos = new Position(currentPosition.Col + 1, currentPosition.Row);
		if (!localOnly || _game.field.IsInLocal(rightPos)) {
			yield return rightPos;			
		}
		
		var leftPos = new Position(currentPosition.Col - 1, currentPosition.Row);
		if (!localOnly || _game.field.IsInLocal(leftPos)) {
			yield return leftPos;
		}
	}

	/// <summary>
	/// None when there is no cell or no item.
	/// </summary>
	public ItemType GetItemType(Position position)
	{
		var cell = GetCell(position);
		
		return cell != null && cell.CurrentItem != null ? cell.CurrentItem.Type : ItemType.None;
	}
	
	public SpecialItemType GetSpecialItemType(Position position)
	{
		var cell = GetCell(position);
		
		return cell != null && cell.CurrentItem != null ? cell.CurrentItem.SpecialType : SpecialItemType.None;
	}
	
	/// <summary>
	/// Takes a local position and reads the special type at its global position.
	/// </summary>
	public SpecialItemType GetSpecialItemTypeByLocalPosition(Position position)
	{
		var globalPos = PositionToGlobal(position);
		return GetSpecialItemType(globalPos);
	}
	
	/// <summary>
	/// Runs when a turn's chain of matches is over. It settles moves, temporary colours and
	/// achievements, checks for the end of the level, then unlocks touch and keeps a move available
	/// by shuffling, or ends the game when shuffling fails.
	/// </summary>
	private void EndOfTurn()
	{
		// A spent move shows as a difference from lastMovesLeft, which is updated so later calls
		// in the same turn see no spend.
		var movesDecresed = lastMovesLeft != MovesLeft;
		if (movesDecresed) {
			lastMovesLeft = MovesLeft;
		}

		if(_firstTurnSkipped && GoingEndTurn != null && movesDecresed) {
			GoingEndTurn();
		}

		if (addedTypes.Count > 0) {
			for (int i = 0; i < addedTypes.Count; i++) {
				PossibleItemTypes.Remove(addedTypes[i]);	
			}
			addedTypes.Clear();
		}
		
		AddBombsAchievements();
		
		var gameFinishResult = CheckFinishGame();
		
		// Touch returns only when nothing else is running. A local finish, a moving camera or
		// appearing chocolate instead re-requests the check through _shouldCheckEOT.
		if (gameFinishResult != CheckFinishGameResult.FinishedTotally) {
			if (!IsChocolateAppearing && !gameCameraMover.IsMoving && gameFinishResult == CheckFinishGameResult.NotFinished) {
				CanTouch = true;
				var m3Exists = MatchSuggestor.IsAnySuggestedMatch3CombinationExists();
				// No possible move and no shuffle already running: reshuffle, and end the game
				// when no playable layout exists.
				if (!_shufflingNow && !m3Exists) {
					if (!Shuffle()) {
						FinishGame();
					}
				}else if(!SSingleton<WindowController>.Instance.IsActiveUI) {
					suggestionTimer.StartTimer(SUGGESTION_DELAY);
				}
			}else {
				_shouldCheckEOT = true;
			}
		}

		// The combo message is skipped on a last move or while chocolate appears.
		if (!LastTurnIsDistressing()) {
			SingleScript<SceneGuiGame>.Instance.ShowGameMessage(MovesInARow);
		}
		MovesInARow = 0;
		if(TurnEnded != null && movesDecresed) {
			TurnEnded();
		}
	}

	bool LastTurnIsDistressing()
	{
		return MovesLeft == 0 || IsChocolateAppearing;
	}
	
	/// <summary>
	/// Recolours visible items into a layout with a move, while keeping touch off, hints paused and
	/// Update frozen. After the animation, touch returns only if the new layout made no matches,
	/// which otherwise run their own turn, and hints restart unless a window is open.
	/// </summary>
	private bool Shuffle()
	{
		CanTouch = false;
		_shufflingNow = true;
		StopSuggestedMatch(true);
		
		var items = GetWobblyItemsForShuffling();
		
		var shuffledItems = Shuffler.DoShuffle(items, shufflingStrategy);
		
		// The shuffler returns null when no layout with a possible move exists. _shufflingNow is
		// cleared, but CanTouch is not restored in that case.
		if(shuffledItems == null) {
			_shufflingNow = false;
			return false;
		}
		
		ChangeItemTypesWithAnimation(shuffledItems, () => 
		                             {
			if (!CheckExistingMatches()) {
				CanTouch = true;
			}
			
			_shufflingNow = false;
			
			if (CheckFinishGame() != CheckFinishGameResult.FinishedTotally)
			{
				if(!SSingleton<WindowController>.Instance.IsActiveUI) {
					suggestionTimer.StartTimer(SUGGESTION_DELAY);
				}
			}
			
		});
		
		// Raised right after the animation is scheduled, not when it ends.
		if (ShuffledEvent != null) {
			ShuffledEvent();
		}
		
		return true;
	}

	/// <summary>
	/// Sends the turn's bomb counts as achievements, then zeroes them.
	/// </summary>
	private void AddBombsAchievements()
	{
		NSSingleton<GameService>.Instance.IncreaseAchievementByType(AchievementType.Bomberman, squareBombsActivated);
		NSSingleton<GameService>.Instance.IncreaseAchievementByType(AchievementType.Collector, lineBombsActivated);
		
		ClearBombsActivation();
	}
	
	public void AddBombsActivation(int lineBombs, int squareBombs)
	{
		lineBombsActivated += lineBombs;
		squareBombsActivated += squareBombs;
	}
	
	private void ClearBombsActivation()
	{
		lineBombsActivated = 0;
		squareBombsActivated = 0;
	}
	
	/// <summary>
	/// Swaps only the model: cells and the item map exchange items, and the callers animate the
	/// objects.
	/// </summary>
	public void SwapItems(Cell firstCell, Cell secondCell)
	{
		var tempItem = firstCell.CurrentItem;
		
		firstCell.CurrentItem = secondCell.CurrentItem;
		_itemsInCells[firstCell] = secondCell.CurrentItem;
		
		secondCell.CurrentItem = tempItem;
		_itemsInCells[secondCell] = tempItem;
	}


	/// <summary>
	/// Shuffle input: visible matchable cells with coloured items, in local positions. Special
	/// items and blocked cells keep their colour, and blocked cells do not move.
	/// </summary>
	List<WobblyItem> GetWobblyItemsForShuffling()
	{
		return _cells.Keys
			.Where(p => _game.field.IsInLocal(p)
			       && GetCell(p) != null 
			       && GetCell(p).IsMatchable 
			       && GetCell(p).CurrentItem != null 
			       && !(GetCell(p).CurrentItem.Type == ItemType.None))
			.Select(i => new WobblyItem {
			Position = PositionToLocal(i), 
			ItemType = GetCell(i).CurrentItem.Type,
			CanBeChangedByShuffler = !GetCell(i).IsBlockingMoves && GetCell(i).CurrentItem.SpecialType == SpecialItemType.None,
			CanBeMoved = !GetCell(i).IsBlockingMoves}).ToList();
	}

	List<Item> GetReadyForActivateItems()
	{
		var res = new List<Item>();
		for (int i = 0; i < _items.Count; i++) {
			if (_items[i].IsReadyForAction) {
				res.Add(_items[i]);
			}
		}

		return res;
	}

	/// <summary>
	/// Before the first move it is always NotFinished. A goal met in the visible part either moves
	/// the camera to the next part, or, when honey remains, starts clearing honey and reports
	/// FinishedLocally.
	/// </summary>
	CheckFinishGameResult CheckFinishGame() {
		if(!_firstTurnSkipped) {
			return CheckFinishGameResult.NotFinished;
		}
		
		var goalResult = _game.goal.CheckIfAchieved(_game.gameBoard, false);
		
		if (goalResult == CheckGoalAchievedResult.LocallyAchieved) {
			var cellsWithHoney = _game.field.GetLocalCells().Where(x => x.ContainsCellType(CellType.Honey)).ToList();
			if (!cellsWithHoney.Any()) {
				// global 
				_game.gameBoard.MoveCameraToNextPoint();
				return CheckFinishGameResult.NotFinished;
			}
			
			ExplodeHoneyCells(cellsWithHoney);
			return CheckFinishGameResult.FinishedLocally;
		}

		//bubbles at the end!
		if(_game.goal is LiftBubblesGoal) {
			_game.gameBoard.CheckBubblesInCamera();
		}

		// No final verdict while the camera pans.
		if(gameCameraMover.IsMoving) {
			return CheckFinishGameResult.NotFinished;
		}

		// The game ends on a met goal, no moves left, or a timer bomb about to explode.
		if(goalResult != CheckGoalAchievedResult.NotAchieved || MovesLeft == 0 || this.TimerBombsManager.SomeTimerBombWillExplodeNow()) {
			FinishGame();
			return CheckFinishGameResult.FinishedTotally;
		}
		return CheckFinishGameResult.NotFinished;
	}
	
	/// <summary>
	/// Shady process.
	/// </summary>
	/// <param name="honeyCells"></param>
	void ExplodeHoneyCells(List<Cell> honeyCells)
	{
		// Each honey cell is activated, and those still holding honey are tried again after 0.32 s
		// plus a frame. The recursion ends once none remain.
		var newHoneys = new List<Cell>();
		foreach (var honeyCell in honeyCells) {
			if (honeyCell.ContainsCellType(CellType.Honey)) {
				honeyCell.ActivateCell(ActivateCellType.NearMatch, Goal);
			}
			
			if (honeyCell.ContainsCellType(CellType.Honey)){
				newHoneys.Add(honeyCell);
			}
		}
		if (newHoneys.Count != 0) {
			float nextHoneysWait = 0.32f + Time.deltaTime;
			RunDeferred(nextHoneysWait, () =>  ExplodeHoneyCells(newHoneys));
		}
	}

	/// <summary>
	/// Only one finishing coroutine runs; finishingInProgress is cleared at its end.
	/// </summary>
	public void FinishGame(GameResult gameResult = null) {
		if (!finishingInProgress) {
			finishingInProgress = true;
			StartCoroutine(FinishGameCoroutine(gameResult));
		}
	}

	/// <summary>
	/// Waits for all effects, then at least one more frame until effects are still gone, so effects
	/// spawned on the last frame are awaited too.
	/// </summary>
	IEnumerator FinishGameCoroutine(GameResult gameResult) {
		SetBonusGeneratorsActive(false);
		SingleScript<SceneGuiGame>.Instance.ShowBoostersButtons(false);
		SingleScript<SceneGuiGame>.Instance.CanShowBoostersButtons = false;

		while(!SingleScript<EffectsCreator>.I.AllEffectsDestroied()) {
			yield return null;
		}

		do{
			yield return null;
		}while(!SingleScript<EffectsCreator>.I.AllEffectsDestroied());

		var goalAchieved = _game.goal.CheckIfAchieved(_game.gameBoard, true) == CheckGoalAchievedResult.TotallyAchieved;

		if (goalAchieved) {
			StopSuggestedMatch(false);
		}

		var crushed = false;
		// A win that can crush shows the goals window, then after 3 s plays the boom, waits 2.35 s
		// and crushes the remaining board for bonus points.
		if (goalAchieved && Crusher.CanCrush()) {
			if (gameResult == null) {
				gameResult = _game.goal.GetResult(SingleScript<GameController>.Instance.ScoreValue, true);
			}
			gameResult.GoalInfo.Finished = true;
			tmpGameResult = gameResult;
			yield return new WaitForSeconds(RESPAWN_ITEM_DELAY_SECONDS + SingleScript<SceneGuiGame>.Instance.ShowBoostersButtonsTimeForWindowsByState);
			SSingleton<WindowController>.Instance.OpenWindow(PopupType.FindGoalsWindow, gameResult.GoalInfo, RESPAWN_ITEM_DELAY_SECONDS);
			// The result is dropped so it is recomputed below with the crush points included.
			gameResult = null;
			yield return new WaitForSeconds(2f);
			crushed = true;
			crushingNow = true;
			yield return new WaitForSeconds(1f);
			KnitedBoomEffect();
			
			yield return new WaitForSeconds(KNITED_BOOM_LENGTH);
			Crusher.Crush(() => crushingNow = false);
			// Input is forced off every frame during the crush and re-enabled one second after it
			// ends.
			while(CrushingNow) {
				yield return null;
				EventSystemController.SetInputEnabled(false);
			}
			RunDeferred(1, () => {EventSystemController.SetInputEnabled(true);});
		}


		if (gameResult == null) {
			gameResult = _game.goal.GetResult(SingleScript<GameController>.Instance.ScoreValue, goalAchieved);
		}

		tmpGameResult = gameResult;

		_gameFinished = true;
		showSuggestions = false;
		
		BlockBubblesEffect(true);
		CanTouch = false;
		
		while(!SingleScript<EffectsCreator>.I.AllEffectsDestroied()) {
			yield return null;
		}
		
		levelProgressInfo.Score     = gameResult.Score;
		levelProgressInfo.Stars     = gameResult.Stars;
		
		levelProgressInfo.GoalCount        = gameResult.GoalInfo.GoalCountLeft;
		levelProgressInfo.GoalBlockersCount = gameResult.GoalInfo.GoalBlockersCountLeft;

		// Wins are reported at once; losses only on the plain result path or later through
		// GameOver.
		if (gameResult.IsWin) {
			RequestController.LevelFinished(levelProgressInfo);
			ReportLevelFinished(gameResult, levelProgressInfo);
		}

		EventSystemController.SetInputEnabled(false);

		yield return new WaitForSeconds(RESPAWN_ITEM_DELAY_SECONDS + SingleScript<SceneGuiGame>.Instance.ShowBoostersButtonsTimeForWindowsByState);

        EventSystemController.SetInputEnabled(true);
		
		if (gameResult.IsWin) {
			WinGame(gameResult, !crushed);
		} else {
			levelProgressInfo.LosesCount++;
			// Losses by moves or bombs open the offer window with the reason; any other loss
			// reports and shows the result directly.
			if (MovesLeft <= 0) {
				levelProgressInfo.LosesCountOutOfMoves++;
				var gameOverReason = new OutOfMovesGameOverReason(levelProgressInfo.LosesCountOutOfMoves, Goal.GoalType);
				SSingleton<WindowController>.Instance.OpenWindow(PopupType.OutOfMovesWindow, gameOverReason, RESPAWN_ITEM_DELAY_SECONDS);
			} else if (this.TimerBombsManager.SomeTimerBombWillExplodeNow()) {
				levelProgressInfo.LosesCountBombsExploded++;
				var gameOverReason = new TimerBombExplodeGameOverReason(levelProgressInfo.LosesCountBombsExploded);
				SSingleton<WindowController>.I.OpenWindow(PopupType.OutOfMovesWindow, gameOverReason, RESPAWN_ITEM_DELAY_SECONDS);
			} else {
				ReportLevelFinished(gameResult, levelProgressInfo);
				OpenResultWindow(gameResult);
			}
		}
		finishingInProgress = false;
	}

	/// <summary>
	/// Runs after a declined offer: the reason's visual plays, then the stored result is reported
	/// and shown 0.43 s later.
	/// </summary>
	public void GameOver(GameOverReason reason) {
		reason.VisualizeGameOvered(() => {
			ReportLevelFinished(tmpGameResult, levelProgressInfo);
			RunDeferred(0.43f, () => OpenResultWindow(tmpGameResult));
		});
	}

	void ReportLevelFinished(GameResult gameResult, LevelFinishedInfo levelFinishedInfo) {
		SSingleton<QuestsLevelStatsCounter>.I.Deinit();
		var report = GetReport(gameResult, levelFinishedInfo);
		RequestController.ReportLevelFinished(report);
	}

	/// <summary>
	/// Level is reported one-based, moves are those actually made, and completion time is whole
	/// seconds since TimeStarted.
	/// </summary>
	LevelFinishedReport GetReport(GameResult gameResult, LevelFinishedInfo levelFinishedInfo) {
		return new LevelFinishedReport() {
			Level = levelFinishedInfo.Level+1, 
			LevelVersion = levelFinishedInfo.LevelVersion, 
			MovesGiven = levelFinishedInfo.MovesGiven, 
			UsedBooster1 = levelFinishedInfo.UsedBooster1, 
			UsedBooster2 = levelFinishedInfo.UsedBooster2,
			UsedBoosterColorBomb = levelFinishedInfo.UsedBoosterColorBomb,
			UsedBoosterUnivBomb = levelFinishedInfo.UsedBoosterUnivBomb,
			UsedBoosterButterfly = levelFinishedInfo.UsedBoosterButterfly, 
			MovesBoughtTimes = levelFinishedInfo.MovesBoughtTimes, 
			Score = gameResult.Score, 
			Stars = gameResult.Stars, 
			Moves = movesDone, 
			GoalCount = levelFinishedInfo.GoalCount,
			GoalBlockersCount = levelFinishedInfo.GoalBlockersCount,
			GoalAchieved = gameResult.IsWin ? 1 : 0,
			Lives = PlayerProfile.Energy, 
			TimeCompleted = Convert.ToInt32(DateTime.UtcNow.Subtract(levelFinishedInfo.TimeStarted).TotalSeconds)
		};
	}
	
	/// <summary>
	/// Saves completion and plays the win sound. When the crush already showed the goals window,
	/// the result opens directly; otherwise it opens after the goals window hides.
	/// </summary>
	void WinGame(GameResult gameResult, bool showFindGoalsWindow)
	{
		tempResult = gameResult;
		tempResult.GoalInfo.Finished = true;
		
		PlayerProfile.CompleteLevel(gameResult.Score, gameResult.Stars);

		SoundController.StopMusic(AudioClipName.game_theme, true);
		SoundController.PlaySound(soundSender, AudioClipName.level_done);
		
		if (showFindGoalsWindow) {
			SSingleton<WindowController>.Instance.OpenWindow(PopupType.FindGoalsWindow, gameResult.GoalInfo, RESPAWN_ITEM_DELAY_SECONDS);
			WindowController.Hide_Event += HideFindGoalsWindowEventHandler;
		} else {
			OpenResultWindow(tempResult);
		}
	}

	void HideFindGoalsWindowEventHandler (object obj)
	{
		WindowController.Hide_Event -= HideFindGoalsWindowEventHandler;
		
		OpenResultWindow(tempResult);
	}
	
	
	/// <summary>
	/// Hides the board, then either opens a booster offer chained before the result window, which
	/// is pre-initialised, or the result window alone.
	/// </summary>
	void OpenResultWindow(GameResult result)
	{
		if (result.IsWin) {
			SoundController.StopSound(soundSender, AudioClipName.level_done, true);
			SoundController.PlaySound(AudioClipName.goal_achieved_wnd_show);
		}

		HideBoardOnGameResults();

		var curLevel = PlayerProfile.CurrentLevel();

		var tutLevel = TutorialScenarioProvider.TutorialLevels.Contains(curLevel + 1);
        

        if (BuyHelpersSuggester.BoosterSuggesterCanBeOpened(!result.IsWin && movesLeft == 0, curLevel, tutLevel)) {
            SSingleton<WindowController>.I.PreInitializeWindow(PopupType.GameResultWindow, result);
            SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.BuyBoostersWindow, PopupType.GameResultWindow,
                new BoosterWindow.BoosterWindowParam() { TargetBoosterType = BuyHelpersSuggester.GetBoosterTypeToSuggest(), IsSuggester = true }
            , RESPAWN_ITEM_DELAY_SECONDS);
		} else {
			SSingleton<WindowController>.Instance.OpenWindow(PopupType.GameResultWindow, result, RESPAWN_ITEM_DELAY_SECONDS);
		}
	}

	void HideBoardOnGameResults() {
		PlayBoardAlpha(false, false);
		uiMatchSuggestor.HideSuggestedMatch();
	}

	void RestoreBoard() {
		PlayBoardAlpha(show: true, instant: true);
	}

	/// <summary>
	/// Scales every direct child of the board, which PlayBoardAlpha uses to collapse a hidden
	/// board.
	/// </summary>
	void SetBoardScale(Vector3 scale) {
		foreach (Transform child in transform) {
			child.localScale = scale;
		}
	}

	/// <summary>
	/// Exchanges two items in the model at once and animates them. A bonus pair spends a move
	/// immediately. An ordinary pair spends one only if the swap makes a match; otherwise the items
	/// animate back and no move is spent.
	/// </summary>
	void Swap(Position item1, Position item2, bool isReverse = false, bool checkCanTouch = true)
	{
		// The reverse swap passes checkCanTouch false and isReverse true, so it gets through while
		// touch is locked and the first swap is still marked running.
		if (!swappingItemsNow && !CanTouch && checkCanTouch) {
			return;
		}

		if (!isReverse && swappingItemsNow) {
			return;
		}

		var firstCell = GetCell(item1);
		var secondCell = GetCell(item2);
		var firstItem = firstCell.CurrentItem;
		var secondItem = secondCell.CurrentItem;

		if (firstItem == null || secondItem == null) {
			return;
		}
		if (firstCell.IsBlockingMoves || secondCell.IsBlockingMoves) {
			return;
		}
		if (!firstItem.CanBeTouched || !secondItem.CanBeTouched) {
			return;
		}

		if (CanTouch) {
			CanTouch = false;
		}

		swappingItemsNow = true;
		StopSuggestedMatch(false);
		SoundController.PlaySound(AudioClipName.items_swapping);
		SSingleton<ScoreManager>.Instance.ResetComboRate();
		ItemSwipeEffect(item1, item2);

		// Targets are read from the positions before the model swap; each item heads for the
		// other's cell.
		var firstItemTarget = GetBoardCoordinates(item2.Col, item2.Row);
		var secondItemTarget = GetBoardCoordinates(item1.Col, item1.Row);

		SwapItems(GetCell(item1), GetCell(item2));

		swappedItems.Clear();
		swappedItems.Add(item1);
		swappedItems.Add(item2);

		ChocolateAppeared = false;

		var matchingStrategy = CheckBonusCombinations(firstCell, secondCell);

		if (matchingStrategy != null) {
			if (ItemsSuccessfullySwappedEvent != null) {
				ItemsSuccessfullySwappedEvent();
			}

			firstItem.MoveToPosition(firstItemTarget, () => RunBonusCombination(firstItem, secondItem, matchingStrategy), 0.2f, true, !isReverse, 0);
			secondItem.MoveToPosition(secondItemTarget, () => {}, 0.149f, false, true, 0);

			// Bonus swaps clear swappingItemsNow right away, so Update resumes while the
			// combination plays.
			MovesLeft--;
			movesDone++;
			swappingItemsNow = false;
			SoundController.PlaySound(AudioClipName.special_items_matched);
			return;
		}

		firstItem.MoveToPosition(firstItemTarget, () => {}, 0.2f, true, !isReverse, 0);

		if (!isReverse) {
			secondItem.MoveToPosition(secondItemTarget, () => {
				// Matches are checked only at the two swapped positions once the second item
				// lands.
				if (!CheckExistingMatches(new List<Position> { item1, item2 })) {
					Swap(item2, item1, true, false);
					SoundController.PlaySound(AudioClipName.items_wrong_swap);
					StopSuggestedMatch(true);
				} else {
					MovesLeft--;
					movesDone++;
					if (ItemsSuccessfullySwappedEvent != null) {
						ItemsSuccessfullySwappedEvent();
					}
					swappingItemsNow = false;
				}
			}, 0.2f, true, false, 0);
		} else {
			// The return trip ends the swap, restores touch and raises WrongSwappedItemsEvent.
			secondItem.MoveToPosition(secondItemTarget, () => {
				CanTouch = true;
				swappingItemsNow = false;
				CallWrongSwappedItemsEvent();
			}, 0.2f, true, true, 0);
		}
	}

	void CallWrongSwappedItemsEvent()
	{
		if (WrongSwappedItemsEvent != null) {
			WrongSwappedItemsEvent();
		}
	}

	/// <summary>
	/// Sets CanBeTouched on every item, including falling ones.
	/// </summary>
	public void SetItemsBlocked(bool val)
	{
		foreach (var item in _items) {
			item.CanBeTouched = !val;
		}
	}

	/// <summary>
	/// Selecting a lollipop needs touch unless forced. Picking the selected booster again deselects
	/// it, except in a booster tutorial. Bought moves or ticks resume a finished game at once.
	/// </summary>
	public void ActivateBoost(BoosterType boostType, bool ignoreCanTouch = false)
	{
		ItemUnselect();

		if (boostType == BoosterType.LollipopBoost || boostType == BoosterType.LollipopXBoost) {
			if (!CanTouch && !ignoreCanTouch) {
				return;
			}
		}

		if (boostType == CurrentBooster) {
			if (BoosterTutorialEnabled) {
				return;
			}
			CurrentBooster = BoosterType.None;
			UnselectBooster();
			return;
		}

		CurrentBooster = boostType;

		if (boostType == BoosterType.AddMovesBoost) {
			levelProgressInfo.MovesBoughtTimes++;
			showSuggestions = true;
			StopSuggestedMatch(true);
			_gameFinished = false;
			CanTouch = true;
			BlockBubblesEffect(false);
			// Bought moves set the count to 5; they do not add to it.
			MovesLeft = 5;
			if (this.TimerBombsManager.SomeTimerBombWillExplodeNow()) {
				this.TimerBombsManager.IncreaseTicksForTimerBombs();
			}
			// Without a possible move, touch stays off and a shuffle runs once the purchase window
			// hides.
			if (!MatchSuggestor.IsAnySuggestedMatch3CombinationExists()) {
				CanTouch = false;
				WindowController.Hide_Event += ShuffleAfterWindowHide;
			}
			CurrentBooster = BoosterType.None;
			SingleScript<SceneGuiGame>.I.CanShowBoostersButtons = true;
		} else if (boostType == BoosterType.AddTimerBombTicksBoost) {
			levelProgressInfo.TimerBombTicksBoughtTimes++;
			showSuggestions = true;
			StopSuggestedMatch(true);
			_gameFinished = false;
			CanTouch = true;
			BlockBubblesEffect(false);
			this.TimerBombsManager.IncreaseTicksForTimerBombs();
			if (!MatchSuggestor.IsAnySuggestedMatch3CombinationExists()) {
				CanTouch = false;
				WindowController.Hide_Event += ShuffleAfterWindowHide;
			}
			CurrentBooster = BoosterType.None;
			SingleScript<SceneGuiGame>.I.CanShowBoostersButtons = true;
		} else if (boostType == BoosterType.LollipopBoost || boostType == BoosterType.LollipopXBoost) {
			BoosterSelectedEffect();
		}

		if (BoosterActivatedEvent != null) {
			BoosterActivatedEvent(boostType);
		}
	}

	/// <summary>
	/// Spends one of the selected lollipop on the cell: statistics outside the tutorial, inventory
	/// minus one, the effect, then an end-of-turn check. The booster is deselected and counts as
	/// the first move.
	/// </summary>
	void ActivateCurrentBoost(Cell targetCell)
	{
		if (!ValidateBoosterCanBeUsed(targetCell)) {
			return;
		}

		CanTouch = false;
		StopSuggestedMatch(false);

		if (!BoosterTutorialEnabled) {
			if (CurrentBooster == BoosterType.LollipopBoost) {
				levelProgressInfo.UsedBooster1++;
			} else if (CurrentBooster == BoosterType.LollipopXBoost) {
				levelProgressInfo.UsedBooster2++;
			}
		}

		PlayerProfile.ChangeBoostersAmount(CurrentBooster, -1);

		if (LollypopBoosterWasUsedEvent != null) {
			LollypopBoosterWasUsedEvent(CurrentBooster);
		}

		if (CurrentBooster == BoosterType.LollipopBoost) {
			LollipopEffect(targetCell);
		} else if (CurrentBooster == BoosterType.LollipopXBoost) {
			LollipopXEffect(targetCell);
		}

		_shouldCheckEOT = true;
		UnselectBooster();
		CurrentBooster = BoosterType.None;
		_firstTurnSkipped = true;
	}

	/// <summary>
	/// A cell with an item accepts any item but a bubble; an empty cell only when it blocks goals
	/// or moves.
	/// </summary>
	bool ValidateBoosterCanBeUsed(Cell targetCell)
	{
		if (targetCell == null) {
			return false;
		}

		var item = targetCell.CurrentItem;
		if (item != null) {
			return item.SpecialType != SpecialItemType.Bubble;
		}

		return targetCell.IsBlockingGoals || targetCell.IsBlockingMoves;
	}

	/// <summary>
	/// Every touch end restarts the hint countdown.
	/// </summary>
	public void OnClick(Vector2 startPosition)
	{
		StopSuggestedMatch(true);
	}

	/// <summary>
	/// Ignored while a booster is selected or no moves remain. The first-move flag is set before
	/// the position checks, so even a failed swipe counts.
	/// </summary>
	void Swipe(Vector3 startPosition, Direction direction)
	{
		if (CurrentBooster != BoosterType.None) {
			return;
		}
		if (MovesLeft == 0) {
			return;
		}

		_firstTurnSkipped = true;

		var currentPosition = FindItemByCoordinates(startPosition);
		if (currentPosition == null) {
			return;
		}

		ItemUnselect();

		var targetPosition = currentPosition.IdentityMove(direction);
		var currentCell = GetCell(currentPosition);
		var targetCell = GetCell(targetPosition);

		// When the start can move but the target cannot, the item wiggles toward the target with
		// touch locked until the wiggle ends.
		if (CanAnimateCantSwipe) {
			var currentCanBeSwiped = currentCell != null
				&& !currentCell.IsBlockingMoves
				&& currentCell.CanBeTouched
				&& currentCell.CurrentItem != null
				&& currentCell.CurrentItem.CanBeTouched;
			var targetCanBeSwiped = targetCell != null
				&& targetCell.CanBeTouched
				&& targetPosition != null
				&& targetCell.CurrentItem != null
				&& targetCell.CurrentItem.CanBeTouched
				&& !targetCell.IsBlockingMoves;

			if (CanTouch && currentCanBeSwiped && !targetCanBeSwiped) {
				SoundController.PlaySound(AudioClipName.wrong);
				CanTouch = false;
				currentCell.CurrentItem.Animator.AnimateCantSwipe(direction, () => {
					CanTouch = true;
					CallWrongSwappedItemsEvent();
				});
				return;
			}
		}

		if (targetPosition == null) {
			return;
		}

		if (currentCell == null || currentCell.CurrentItem == null
		    || targetCell == null || targetCell.CurrentItem == null
		    || currentCell.IsBlockingMoves || targetCell.IsBlockingMoves) {
			return;
		}

		// Both cells must be visible and orthogonally adjacent for a swap.
		if (Game.field.IsInLocal(currentPosition) && Game.field.IsInLocal(targetPosition) && OnAdjacentSide(currentPosition, targetPosition)) {
			Swap(currentPosition, targetPosition, false, true);
		}
	}

	/// <summary>
	/// True only for orthogonal neighbours: (3,3) with (4,3) or (3,2) is true, and (3,3) with (4,4)
	/// or (3,5) is false.
	/// </summary>
	bool OnAdjacentSide(Position curItem, Position moveSelectItem)
	{
		return (moveSelectItem.Col == curItem.Col || moveSelectItem.Row == curItem.Row)
			&& (moveSelectItem.Col + 1 == curItem.Col
			    || curItem.Col + 1 == moveSelectItem.Col
			    || moveSelectItem.Row + 1 == curItem.Row
			    || curItem.Row + 1 == moveSelectItem.Row);
	}

	/// <summary>
	/// Grid position under a screen point, but only when an item is there.
	/// </summary>
	Position FindItemByCoordinates(Vector3 screenCoords)
	{
		var position = GetPositionByScreenCoords(screenCoords);

		if (GetItemByPosition(position) == null) {
			return null;
		}

		return position;
	}

	void SetBorderOutsideCorner(Position position, string borderPos)
	{
		_cells[position].SetBorderOutsideCorner(borderPos);
	}

	void SetBorderInsideCorner(Position position, string borderPos)
	{
		_cells[position].SetBorderInsideCorner(borderPos);
	}

	void SetBorderStraight(Position position, string borderPos)
	{
		_cells[position].SetBorderStraight(borderPos);
	}
	
	/// <summary>
	/// The change is applied through a zero-second coroutine wait rather than immediately.
	/// </summary>
	public void SetSuggestionsActive(bool value)
	{
		StartCoroutine(WaitFor(0, () => { showSuggestions = value; }));
	}
	
	/// <summary>
	/// Resets per-touch state so each touch can swipe once.
	/// </summary>
	void TouchBeganHandler(ScreenTouch t)
	{
		mStartPosition = t.position;
		swiped = false;
		cellDescriptionWindowOpened = false;
	}
	
	void TouchStationaryHandler(ScreenTouch t)
	{
	}

	/// <summary>
	/// Snaps the drag to its dominant axis: a drag of (30, -80) pixels keeps only y and swipes
	/// down, and equal axes go vertical. A swipe fires once per touch, after the drag exceeds half
	/// a cell in world units.
	/// </summary>
	void TouchMovedHandler(ScreenTouch t)
	{
		if (!CanTouch || cellDescriptionWindowOpened) {
			return;
		}

		Vector2 current = t.position;
		var dir = (current - mStartPosition).normalized;
		var axis = Mathf.Min(Mathf.Abs(dir.x), Mathf.Abs(dir.y));
		if (axis == Mathf.Abs(dir.x)) {
			dir.x = 0;
		} else {
			dir.y = 0;
		}
		var magn = (Vector2) (BoardCamera.ScreenToWorldPoint(current) - BoardCamera.ScreenToWorldPoint(mStartPosition));
		if (!swiped && magn.magnitude > Item.SIZE / 2) {

			SwipeByDirection(mStartPosition, dir.normalized, false);
			swiped = true;
		}


	}

	/// <summary>
	/// Handles taps: from the selected item to the release point, an adjacent cell swaps them, and
	/// no direction tries to select at the touch start.
	/// </summary>
	void TouchEndHandler(ScreenTouch t) {
		if (!CanTouch || cellDescriptionWindowOpened) { return; }

		Vector2 currentTouchPosition = t.position;
		OnClick(mStartPosition);
		SwipeMovementFromTo(selectedItemPosition, currentTouchPosition, true);
	}

	void SwipeMovementFromTo(Vector2 firstPosition, Vector2 secondPosition, bool itemSelection = false) {
		var direction = GetSwipeDirection(firstPosition, secondPosition);
		
		SwipeByDirection(firstPosition, direction, itemSelection);
	}

	/// <summary>
	/// Zero direction selects only when itemSelection is set; diagonal or distant directions do
	/// nothing.
	/// </summary>
	void SwipeByDirection(Vector2 firstPosition, Vector2 direction, bool itemSelection = false) {
		if (direction == Vector2.zero && itemSelection) {
			
			TryToSelectItem(mStartPosition);

		} else if (direction == Vector2.right) {
			Swipe(firstPosition, Direction.Right);
		} else if (direction == Vector2.left) {
			Swipe(firstPosition, Direction.Left);
		} else if (direction == Vector2.up) {
			Swipe(firstPosition, Direction.Up);
		} else if (direction == Vector2.down) {
			Swipe(firstPosition, Direction.Down);
		}
	}
	

	
	/// <summary>
	/// Skipped after a drag already swiped. Outside cells are ignored, a selected booster is used
	/// on the cell, and blocked cells or untouchable items are not selected.
	/// </summary>
	void TryToSelectItem(Vector2 position)
	{
		if(swiped) { return; }

		var targetPosition = GetPositionByScreenCoords(position);
		var targetCell = GetCell(targetPosition);

		if(targetCell == null || !CellIsLocal(targetCell)) {
			return;
		}
		if (BoosterCanBeActivated(targetCell)) {
			ActivateCurrentBoost(targetCell);
			return;
		}
		if (targetCell.IsBlockingMoves) {
			return;
		}

		var targetItem = targetCell.CurrentItem;

		if (!ItemCanBeSelected(targetItem)) {
			return;
		}

		ItemSelectEffect(position, null);
	}

	bool ItemCanBeSelected(Item item) {
		return item != null && item.CanBeTouched;
	}

	/// <summary>
	/// A booster needs a cell whose actionable part has at least one ordered cell and that can be
	/// touched.
	/// </summary>
	bool BoosterCanBeActivated(Cell targetCell) {
		return CurrentBooster != BoosterType.None && targetCell.ActionableCell != null && targetCell.ActionableCell.GetOrderedCells().Count > 0 && targetCell.CanBeTouched;
	}
	
	/// <summary>
	/// The WaitFor overloads wait the given seconds and then invoke the callback, passing along the
	/// item or item state when given.
	/// </summary>
	IEnumerator WaitFor(float time, Action finished)
	{
		yield return new WaitForSeconds(time);
		if (finished != null) {
			finished();
		}
	}
	
	IEnumerator WaitFor(float time, Action<Item> finished, Item item)
	{
		yield return new WaitForSeconds(time);
		if (finished != null) {
			finished(item);
		}
	}
	
	IEnumerator WaitFor(float time, Action<ItemInfoState> finished, ItemInfoState state)
	{
		yield return new WaitForSeconds(time);
		if (finished != null) {
			finished(state);
		}
	}

	/// <summary>
	/// Recolours instantly, without animation.
	/// </summary>
	void ChangeItemTypes(IList<WobblyItem> items) {
		foreach (var item in items) {
			ChangeItemType(item.Position, item.ItemType);
		}
	}

	/// <summary>
	/// Recolours items in random order, 0.03 s apart, skipping special and blocked items and items
	/// without colour. action is tied to the last item; if filtering leaves none, action is never
	/// called.
	/// </summary>
	void ChangeItemTypesWithAnimation(IList<WobblyItem> items, Action action)
	{
		if(items == null || items.Count == 0) {
			Debug.Log("***ChangeItemTypesWithAnimation. Items are empty or null!");
			if(action != null) {
				action();
			}
			return;
		}

		items = items.Where(i => GetItemByPosition(i.Position).SpecialType == SpecialItemType.None 
		                    && !GetCell(i.Position).IsBlockingMoves
		                    && !(GetItemByPosition(i.Position).Type == ItemType.None)).ToList();

		var delayBetweenItems = 0.03f;
		
		var delay = 0f;
		
		while (items.Count > 0) {
			var cnt = items.Count;
			var randomIndex = UnityEngine.Random.Range(0, cnt);
			var targetItemType = items[randomIndex].ItemType;
			var pos = items[randomIndex].Position.Copy();
			Action fin = null;
			
			var item = GetItemByPosition(pos);
			
			if (cnt == 1) {
				fin = action;
			}

			item.Animator.RecolorAnimation(delay, 
			                               () => {
				item.SetColor(targetItemType);
			},
			fin);
			items.RemoveAt(randomIndex);
			
			delay += delayBetweenItems;
		}
	}
	
	public void ChangeItemType(Position position, ItemType targetItemType)
	{
		var item = GetItemByPosition(position);
		
		if (item != null) {
			item.SetColor(targetItemType);			
		}
	}

	/// <summary>
	/// Schedules AddNewItemType after the delay.
	/// </summary>
	public void AddNewItemType(float delay)
	{
		RunDeferred(delay, AddNewItemType);
	}
	
	/// <summary>
	/// Treats enum values 0 to count-1 as colours and stops when all are in play. The first absent
	/// colour is taken; each later absent one replaces it with even odds, and the scan stops at the
	/// first loss. The colour lasts until EndOfTurn.
	/// </summary>
	public void AddNewItemType()
	{
		var count = Enum.GetValues(typeof(ItemType)).Length - 1;
		if (PossibleItemTypes.Count == count) {
			return;
		}

		ItemType? newItemType = null;

		for(var i = 0; i != count; i ++) {
			var temp = (ItemType)i;

			if(!PossibleItemTypes.Contains(temp)) {
				if(!newItemType.HasValue || UnityEngine.Random.Range(0, 2) == 0) {
					newItemType = temp;
				}else {
					break;
				}
			}
		}


		if (!newItemType.HasValue) {
			return;
		}
		addedTypes.Add(newItemType.Value);
		PossibleItemTypes.Add(newItemType.Value);
	}
	/// <summary>
	/// Debug entry that forces a shuffle.
	/// </summary>
	public void DebuggingShuffle() {
		Shuffle();
	}

	/// <summary>
	/// Null keeps the current strategy.
	/// </summary>
	public void ChangeShufflingStrategy(IShufflingStrategy strategy) {
		if(strategy != null) {
			shufflingStrategy = strategy;
		}
	}

	#region sound wrappers
	/// <summary>
	/// Stops the looped lollipop sound keyed by this board.
	/// </summary>
	public void StopLollypopPickedSound() {
		SoundController.StopSound(soundSender, AudioClipName.lollypop_picked, true);
	}

	/// <summary>
	/// Restarts it after 0.1 s plus a frame, unless the game has finished by then.
	/// </summary>
	public void PlayLollypopPickedSound() {
		RunDeferred(RESPAWN_ITEM_DELAY_SECONDS + Time.deltaTime, () => {
			if(GameFinished)
				return;
			SoundController.PlaySound(soundSender, AudioClipName.lollypop_picked, true);
		});
	}
	#endregion

	public void ContinuePlay()
	{}

    /// <summary>
    /// One-shot hide handler used after buying moves or ticks on a board without moves.
    /// </summary>
    private void ShuffleAfterWindowHide(object obj) {
    	WindowController.Hide_Event -= ShuffleAfterWindowHide;
    	
    	Shuffle();
    }

    /// <summary>
    /// Bakes the renderers and resets the scale so the fade is visible. A hide ends with the board
    /// scaled to zero, and an instant show snaps to full scale.
    /// </summary>
    void PlayBoardAlpha(bool show, bool instant) {
    	_boardSpriteRenderers.Bake();
		SetBoardScale(UnityEngine.Vector3.one);
		_boardAlphaController.ChangeState(show ? 1 : 0, 
		                                  instant ? 0f : AlphaController.SHOW_OR_HIDE_DEFAULT_TIME_SECONDS, 
		                                  () => {
			if(instant || !show) {
				SetBoardScale(show ? UnityEngine.Vector3.one : UnityEngine.Vector3.zero);
			}
			_boardSpriteRenderers.Clear();
		});
	}

	/// <summary>
	/// Removes the level's score and bubble managers and clears the static item hooks, so items
	/// never call into a destroyed board.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (SSingleton<ScoreManager>.Exists) {
			Destroy(SSingleton<ScoreManager>.Instance);
		}
		
		if (SSingleton<WaterBubblesManager>.Exists) {
			Destroy(SSingleton<WaterBubblesManager>.Instance);
		}

		Item.ItemStabilized = null;
		Item.CheckCellCenterCrossed = null;
	}

	/// <summary>
	/// Resets the level in place. It deselects any booster, swaps in empty containers, clears
	/// collections and counters, takes energy and rebuilds through Reset.
	/// </summary>
	public void Restart()
	{
		SSingleton<QuestsLevelStatsCounter>.I.Deinit(); 

		if(CurrentBooster != BoosterType.None) {
			ActivateBoost(CurrentBooster, true);
		}
		RestoreBoard();

		// New empty roots are created under the old ones to copy their layer and scale, then moved
		// up to the grandparent before the old root is destroyed with everything in it.
		var items = new GameObject("Items");
		items.transform.parent = ItemsRoot;
		items.transform.localPosition = Vector3.zero;
		items.transform.localScale = Vector3.one;
		items.layer = ItemsRoot.gameObject.layer;
		items.transform.parent = items.transform.parent.parent;
		Destroy(ItemsRoot.gameObject); 
		ItemsRoot = items.transform;

		var cells = new GameObject("Cells");
		cells.transform.parent = CellsRoot;
		cells.transform.localPosition = Vector3.zero;
		cells.transform.localScale = Vector3.one;
		cells.layer = CellsRoot.gameObject.layer;
		cells.transform.parent = cells.transform.parent.parent;
		Destroy(CellsRoot.gameObject);
		CellsRoot = cells.transform;
		
		// Goal objects are found scene-wide and destroyed, since _goalItems is cleared right
		// after.
		var goalItems = GameObject.FindObjectsOfType<Goal>();
		for (int i = 0; i < goalItems.Length; i++) {
			Destroy(goalItems[i].gameObject);
		}
		
		_items.Clear();
		_cells.Clear();
		_itemsInCells.Clear();
		
		_goalItems.Clear();

		_showGoalWindowAtStartComplete = false;

		gameCameraMover.Stop();

		SuggestionsCanBeStopped = true;
		showSuggestions = true;
		StopSuggestedMatch(false);

		SingleScript<GameController>.I.ResetScore();
		SingleScript<SceneGuiGame>.I.ResetScore();
		SingleScript<SceneGuiGame>.I.ResetAchievedStars();

		SingleScript<SceneGuiGame>.I.SetUIBlockersActive(false, false, false);
		
		movesDone = 0;

		levelProgressInfo.LosesCount = 0;
		levelProgressInfo.MovesBoughtTimes = 0;
		levelProgressInfo.TimeStarted = DateTime.UtcNow;
		levelProgressInfo.UsedBooster1 = 0;
		levelProgressInfo.UsedBooster2 = 0;
		levelProgressInfo.UsedBoosterColorBomb = 0;
		levelProgressInfo.UsedBoosterUnivBomb = 0;
		levelProgressInfo.UsedBoosterButterfly = 0;
		levelProgressInfo.LosesCountBombsExploded = 0;
		levelProgressInfo.LosesCountOutOfMoves = 0;
		
		if (ResetedEvent != null) {
			ResetedEvent();
		}
		
		DecreaseEnergy();	  
		uiMatchSuggestor.Restart();
		// InitBoard runs last, so its teardown finds the emptied collections and only has
		// generators left to destroy.
		Reset();
	}

	/// <summary>
	/// Holiday levels cost no energy.
	/// </summary>
	void DecreaseEnergy() {
		if (SSingleton<HolidayController>.I.PlayingHolidayLevel) {
			return;
		}
		PlayerProfile.DecreaseEnergy();
	}
}

/*
 * Switches scenes through a dedicated "SceneLoader" scene that shows a loading screen with
 * animated dots and a randomly chosen item set. Static LoadScene records the previous and target
 * scenes. It then either loads the loader scene fresh, so that Awake runs Init, or reuses the
 * already loaded scene and calls Init directly. Init starts a coroutine chain that frees memory,
 * raises FirstStep_Event and SecondStep_Event, waits for any registered affecters, and then loads
 * the target scene additively. ShowThroughAlpha and HideThroughAlpha fade the screen in and out
 * and disable input meanwhile.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine.SceneManagement;

public class SceneLoader : SingleScript<SceneLoader>
{
	public const float TIME_FOR_ONE_DOT = 0.2f;
	private const int DOT_NUM = 3;

	private const float DEFAULT_SHOW_OR_HIDE_TIME_SECONDS =    0.2f;
	[SerializeField]
	private GameObject loadingScreen;
	/// <summary>
	/// The two popup events start with an empty delegate, so they can be invoked without
	/// subscribers. LevelLoadedAsync_Event has no initial delegate, which is why Loading checks it
	/// for null.
	/// </summary>
	public static event System.Action LoadingPopup_Hidden_Event = delegate {};
	public static event System.Action<object> LoadingPopup_Start_Show_Event = delegate {};
	public static event System.Action LevelLoadedAsync_Event;
	public static System.Action FirstStep_Event;
	public static System.Action SecondStep_Event;

	private static Scenes mPrevScene;
	private static Scenes mLoadingScene;
	private static bool mIsSilentLoad;

	/// <summary>
	/// Set before a load and read once by Waiting, which clears it afterward so the next load does
	/// not wait on stale affecters.
	/// </summary>
	private static ISceneLoadAffecter[] mAffecters = null;

	[SerializeField] 
	private List<ItemsSet> itemsSets;
	[SerializeField]
	private RectTransform arrow;
	[SerializeField]
	private Image image_bg;
	[SerializeField]
	private TextMeshProUGUI loadingText_normal;	
	[SerializeField]
	private TextMeshProUGUI loadingText_ara;
	private bool alphaChangeIsInProgress;
	[SerializeField]
	private AlphaController alphaController;
	/// <summary>
	/// A value of -1 means no set has been chosen. prevSetInd remembers the last shown set so the
	/// next random pick can avoid repeating it.
	/// </summary>
	private int prevSetInd = -1;
	private int selectedSetInd = -1;
	/// <summary>
	/// Static, so the dot state carries over between loader instances. It is cleared when a show
	/// starts and after a hide.
	/// </summary>
	public static string loadingDots = string.Empty;
	public bool hideIsInProgress { get; private set; }
	public bool showIsInProgress { get; private set; }

	public static Scenes PrevScene
	{
		get { return mPrevScene; }
	}

	public static Scenes CurScene
	{
		get { return mLoadingScene; }
	}

	private TextMeshProUGUI loadingText
	{
		get { return loadingText_normal; }
	}

	void Awake()
	{
		InitInstance(false);
		Init();
	}

	private float loadingDotsAnimTimer = 0f;

	/// <summary>
	/// Shows the loading screen only for non-silent loads.
	/// </summary>
	public void Init()
	{
		loadingText.gameObject.SetActive(true);
		gameObject.SetActive(true);

		loadingDotsAnimTimer = 0;
		loadingScreen.SetActive(!mIsSilentLoad);
		loadingText.transform.parent.GetComponent<Localize>().DoLocalize(true);
		loadingText.text = loadingDots;

		StartCoroutine(InitAfterFullLoad());
	}

	/// <summary>
	/// Waits until the end of the frame before unloading, so the newly shown loader has finished
	/// rendering first.
	/// </summary>
	private IEnumerator InitAfterFullLoad()
	{
		yield return new WaitForEndOfFrame();
		UnloadUnusedTextures();
		FirstStep_Event?.Invoke();

		StartCoroutine(Processing());
	}

	public void ActivateSelectedSet()
	{
		TryUpdateSelectedSetInd(itemsSets.Count, itemsSets);
		var selectedSet = itemsSets[selectedSetInd];
		itemsSets.Do(a => a.go.SetActive(false));
		selectedSet.Activate(image_bg, arrow);
	}

	/// <summary>
	/// Keeps an existing choice. For the Adventure scene, it picks the set whose tutorial target
	/// matches the next level's tutorial, if one exists. Any exception from that lookup is ignored
	/// and a random pick is used instead.
	/// </summary>
	private void TryUpdateSelectedSetInd(int maxInd, List<ItemsSet> itemsSets)
    {
		if (selectedSetInd == -1)
		{
			try
			{
				var specialTarget = TutorialScenarioProvider.GetTutorialTarget(PlayerProfile.CurrentLevel() + 1);
				if ((specialTarget != SpecialItemType.None) && (CurScene == Scenes.AdventureScene))
				{
					selectedSetInd = itemsSets.FindIndex(i => i.tutorialTarget == specialTarget);
				}
			}
			catch (Exception)
			{

			}

			if (selectedSetInd == -1)
			{
				var newInd = prevSetInd;
				// Makes up to 10 random draws looking for an index different from prevSetInd. A
				// ColorBomb set drawn before the ColorBomb tutorial level is rejected by resetting
				// to prevSetInd, which forces another draw. Example: with prevSetInd 2 and four
				// sets, drawing 2 retries, while drawing 1 ends the loop.
				for (int i = 0; (i < 10) && (newInd == prevSetInd); ++i)
				{
					newInd = UnityEngine.Random.Range(0, maxInd);
					if ((itemsSets[newInd].tutorialTarget == SpecialItemType.ColorBomb) && (PlayerProfile.CurrentLevel() < TutorialScenarioProvider.GetTutorialLevel(SpecialItemType.ColorBomb)))
                    {
						newInd = prevSetInd;
                    }
				}
				selectedSetInd = newInd;
			}
		}
    }

    private IEnumerator Processing()
	{        
		yield return Resources.UnloadUnusedAssets();
		SecondStep_Event?.Invoke();

		yield return null;
				
		if (mAffecters != null)
		    yield return StartCoroutine(Waiting());
		 
		yield return StartCoroutine(Loading());
	}

	private IEnumerator Waiting()
	{
		while (mAffecters.Any(itm => !itm.IsReady))
		{
			if (!mIsSilentLoad)
				LoadAnimation();
			yield return new WaitForSeconds(TIME_FOR_ONE_DOT);
		}

		mAffecters = null;
	}

	/// <summary>
	/// With allowSceneActivation false, Unity stops progress at 0.9 until activation is allowed.
	/// The loop therefore animates until the scene data is ready, then raises
	/// LevelLoadedAsync_Event before activation.
	/// </summary>
	private IEnumerator Loading()
	{
		var loading = SceneManager.LoadSceneAsync(mLoadingScene.ToString(), LoadSceneMode.Additive);
		loading.allowSceneActivation = false;

		while (loading.progress < 0.9f)
		{
			LoadAnimation();
			yield return new WaitForSeconds(TIME_FOR_ONE_DOT);
		}

        if (LevelLoadedAsync_Event != null)
        {
			LevelLoadedAsync_Event();
        }

		var loadingScene = SceneManager.GetSceneByName(mLoadingScene.ToString());
		loading.allowSceneActivation = true;
		// SetActiveScene fails until the additively loaded scene has finished loading, so the loop
		// retries once per frame.
		do
			yield return new WaitForEndOfFrame();
		while (!SceneManager.SetActiveScene(loadingScene));

		if (!alphaChangeIsInProgress && mIsSilentLoad)
			gameObject.SetActive(false);
	}

	/// <summary>
	/// Advances one step each time the accumulated frame time reaches TIME_FOR_ONE_DOT, cycling ""
	/// → "." → ".." → "..." → "". Update and the waiting coroutines both call it, so the timer can
	/// advance more than once per frame.
	/// </summary>
	private void LoadAnimation()
	{
		loadingDotsAnimTimer += Time.deltaTime;
		if (loadingDotsAnimTimer >= TIME_FOR_ONE_DOT)
		{
			loadingDotsAnimTimer = 0;
			int loadingDotsNum = loadingDots.Length == DOT_NUM ? 0 : loadingDots.Length + 1;
			loadingDots = string.Empty;
			for (int i = 0; i < loadingDotsNum; i++)
			{
				loadingDots += ".";
			}
			loadingText.text = loadingDots;
		}
	}

	void Update()
	{
		LoadAnimation();

		// Disables input every frame while a show is running.
		if (showIsInProgress)
		{
			EventSystemController.SetInputEnabled(false);
		}
	}

	public static void SetAffecters(ISceneLoadAffecter[] affecters)
	{
		mAffecters = affecters;
	}

	public static void LoadScene(Scenes scene, ISceneLoadAffecter[] affecters, bool silent = false)
	{
		SetAffecters(affecters);
		LoadScene(scene, silent);
	}

	public static void ReloadScene(bool silent = false)
    {
		LoadScene(mLoadingScene, silent);
	}

	/// <summary>
	/// The current target becomes PrevScene before the new target is stored. When the loader scene
	/// is not loaded, Single mode replaces all open scenes and Awake runs Init. Otherwise the
	/// loader scene is made active, the previous scene is unloaded if it is loaded, and Init
	/// restarts the loading chain on the existing instance.
	/// </summary>
	public static void LoadScene(Scenes scene, bool silent = false)
	{
		mIsSilentLoad = silent;

		mPrevScene = mLoadingScene;
		mLoadingScene = scene;

        WindowController.I.Load();

        UnityEngine.SceneManagement.Scene sceneLoader = SceneManager.GetSceneByName("SceneLoader");
        if (!sceneLoader.isLoaded)
        {
            SceneManager.LoadScene("SceneLoader", LoadSceneMode.Single);
        }
        else
        {
            SceneManager.SetActiveScene(sceneLoader);
            Scene sceneToUnload = SceneManager.GetSceneByName(mPrevScene.ToString());
            if (sceneToUnload.isLoaded)
            {
                SceneManager.UnloadScene(sceneToUnload.name);
            }

            SceneLoader.Instance.Init();
        }
	}

	/// <summary>
	/// Runs the coroutine on a newly created GameObject, so it is not tied to the loader object
	/// when that object is deactivated.
	/// </summary>
	public static void WaitUntilLoaded(IEnumerator coroutine)
	{
		GameObject waiterGameObject = new GameObject("WaiterGameObject");
		MonoBehaviour mono = waiterGameObject.AddComponent<Script>();
		mono.StartCoroutine(coroutine);
	}

	/// <summary>
	/// Forces a full garbage collection first, so that assets referenced only by collected objects
	/// can be released by UnloadUnusedAssets. The unload operation is not awaited here.
	/// </summary>
	public static void UnloadUnusedTextures()
    {
		GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
		Resources.UnloadUnusedAssets();
    }

	/// <summary>
	/// Fades the screen from alpha 0 to 1 over DEFAULT_SHOW_OR_HIDE_TIME_SECONDS. afterShowAction
	/// runs on the frame after the fade completes, while the in-progress flags are cleared as soon
	/// as the fade completes.
	/// </summary>
	public void ShowThroughAlpha(System.Action afterShowAction = null)
	{
		alphaChangeIsInProgress = true;
		loadingDots = string.Empty;
		ActivateSelectedSet();
		gameObject.SetActive(true);
		loadingScreen.SetActive(true);
		LoadingPopup_Start_Show_Event(this);
		EventSystemController.SetInputEnabled(false);

		alphaController.SetAlpha(0);
		showIsInProgress = true;
		alphaController.ChangeState(1, DEFAULT_SHOW_OR_HIDE_TIME_SECONDS, () =>
		{
            DeferredRun.RunNextFrame_s(() =>
            {
				if (afterShowAction != null)
				{
					afterShowAction();
				}
			});
			showIsInProgress = false;
            alphaChangeIsInProgress = false;
        });
	}

	/// <summary>
	/// After the delay, DeferredRun receives a check that MapWorldsSetter is absent or initialized,
	/// together with the fade to alpha 0. When that fade finishes, it runs the callback and raises
	/// the hidden event. It also saves selectedSetInd as prevSetInd and resets it to -1 so the next
	/// show picks a new set, and deactivates the loader.
	/// </summary>
	public void HideThroughAlpha(System.Action afterHideAction = null, float delay = 0)
	{
		alphaChangeIsInProgress = true;
		gameObject.SetActive(true);
		alphaController.SetAlpha(1);
		DeferredRun.Run(delay, () => {
			DeferredRun.Run (() => {
				return !MapWorldsSetter.Exists || MapWorldsSetter.I.isInited;
			}, () => {
				hideIsInProgress = true;
				alphaController.ChangeState(0, DEFAULT_SHOW_OR_HIDE_TIME_SECONDS, () => {
					if (afterHideAction != null)
					{
						afterHideAction();
					}
					LoadingPopup_Hidden_Event();                    
					DeferredRun.Run(0.1f, OnHideDone);
					prevSetInd = selectedSetInd;
					selectedSetInd = -1;
					hideIsInProgress = false;
                    alphaChangeIsInProgress = false;
                    gameObject.SetActive(false);
				});
			});
		});

		alphaChangeIsInProgress = false;
	}

	/// <summary>
	/// Input is re-enabled only if no new show has started during the 0.1 second delay.
	/// </summary>
	private void OnHideDone()
	{
		if (!showIsInProgress)
		{
			EventSystemController.SetInputEnabled(true);
		}
		loadingDots = string.Empty;
	}

	public static void ForceCallHiddenEvent()
	{
		LoadingPopup_Hidden_Event();
	}

	[Serializable]
	public class ItemsSet
    {
		public string name;
		public GameObject go;
		public SpecialItemType tutorialTarget;
		public Sprite bg_sprite;
		public Transform arrow_parent;

		/// <summary>
		/// Moves the shared arrow under this set's anchor and resets its local position and scale.
		/// The background sprite is assigned even when bg_sprite is null.
		/// </summary>
		public void Activate(Image image_bg, RectTransform arrow)
        {
			if (go != null)
			{
				go.SetActive(true);
			}

			if (arrow_parent != null)
			{
				arrow.SetParent(arrow_parent);
				arrow.localPosition = Vector3.zero;
				arrow.localScale = Vector3.one;
			}				
			
			image_bg.sprite = bg_sprite;
        }
    }
}

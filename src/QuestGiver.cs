using System;

using UnityEngine;

/// <summary>
/// Квестодатель
/// </summary>
public class QuestGiver : Script, ITouchable
{
   #region Private enums

   private enum CharState
   {
      Idle,
      ShowOff
   }
   #endregion

   private const float BUBBLE_SHOW_DEFAULT_TIME     = 5f;
   private const float POSITION_OFFSET_RIGHT        = 80f;
   private const float POSITION_OFFSET_LEFT         = -142f;

   private Action                       OnQGTalked;

   #region Serialized fields

   /// <summary>
   /// Кастомные анимации из аниматора
   /// </summary>
   [SerializeField]
   private Animator                     animator;

   /// <summary>
   /// Тип квестодателя
   /// </summary>
   [SerializeField]
   private QuestGiverType               type;

   /// <summary>
   /// Имя аудиоклипа
   /// </summary>
   [SerializeField]
   private AudioClipName                audioClipOnClick;
   #endregion

   /// <summary>
   /// Отображение состояния квестодателя
   /// </summary>
   public QuestState                          State          { get; private set; }

   /// <summary>
   /// Показывает квестодателя
   /// </summary>
   public bool                                IsShowingOff { get { return mCharSate != CharState.Idle; } }

   /// <summary>
   /// Квестодатель в процессе
   /// </summary>
   public bool                                IsInProcess { get { return mIsBubble; } }

   /// <summary>
   /// Возвращает тип квестодателя
   /// </summary>
   public QuestGiverType                      Type { get { return type; } }

   #region Private fields

   [SerializeField]
   private UnityEngine.Transform              _dialogueRoot;

   private DialogueController                 _dialogueController;
   private CharState                          mCharSate;
   private bool                               mIsBubble;
   private string                             mTextKey;

   [SerializeField]
   private bool                               speakingRight;

   [SerializeField]
   private bool                               _audioByEvent = true;
   #endregion

   /// <summary>
   /// Инициализация квестодателя
   /// </summary>
   /// <param name="state"></param>
   public void Init(QuestState state)
   {
      State = state;
      // The key is the type name followed by the numeric state, lowercased, so it must match the
      // text table keys in that form.
      mTextKey = Type + ((int)state).ToString ();
      mTextKey = mTextKey.ToLower ();
   }

   #region ITouchable implementation

   public void OnTouchBegan()
   {
   }

   public void OnTouchEnded()
   {
   }
   #endregion

   /// <summary>
   /// Клик по квестодателю
   /// </summary>
   public void OnClick()
   {
      MoveYourBody (true, true, BUBBLE_SHOW_DEFAULT_TIME);
   }

   /// <summary>
   /// Возвращает координаты по X-координате с коррекцией в соответствии с формой экрана
   /// </summary>
   /// <returns></returns>
   public float GetPosition()
   {
      return base.transform.position.x + fGetPositionOffsetByResolution ();
   }


   /// <summary>
   /// Показывать анимацию
   /// </summary>
   /// <param name="playSound">Играть звук</param>
   /// <param name="playAnim">Играть reveal анимацию</param>
   /// <param name="bubbleHiddenCallback">Колбэк на закрытие облака</param>
   public void MoveYourBody(bool playSound = true, bool playAnim = true, float bubbleShowTime = BUBBLE_SHOW_DEFAULT_TIME, Action bubbleHiddenCallback = null)
   {
      bool speakingLeft = !speakingRight;

      // The callback is added even when the character is busy and no new bubble starts; it then
      // fires when the current bubble finishes hiding.
      OnQGTalked += bubbleHiddenCallback;

      // While the reveal animation runs, taps start neither sound, animation nor a new bubble.
      if (mCharSate == CharState.Idle)
      {
         //PlaySound
         if (!_audioByEvent && playSound)
            PlaySound ();

         //Animate reveal
         if (playAnim)
         {
            // The character counts as showing off for two seconds after the reveal starts, then
            // returns to idle.
            mCharSate = CharState.ShowOff;
            if (animator != null)
            {
               animator.SetBool ("Active", true);
               // "Active" is raised for one frame only so the animator sees a single trigger
               // rather than a held state.
               RunNextFrame (() => animator.SetBool ("Active", false));
            }

            //Wait
            RunDeferred (2f, () =>
            {
               mCharSate = CharState.Idle;
            });
         }

         //Animate speach bubble idle
         {
            // Only one bubble at a time; a repeat tap while it is shown does not restart or extend
            // it.
            if (!mIsBubble)
            {
               //Animate speach bubble appear
               {
                  mIsBubble = true;
                  //Set speach bubble side
                  _dialogueController.SetSide (speakingLeft);
                  //Set speach bubble text
                  _dialogueController.SetText(mTextKey, speakingLeft);
                  //Start speach bubble animator
                  _dialogueController.AnimatorComponent.enabled = true;
                  // "Do" 1 plays the appear state and 2 the disappear state in the bubble
                  // animator.
                  _dialogueController.AnimatorComponent.SetInteger ("Do", 1);

                  //Action appear callback
                  Action appearCallback = () =>
                  {
                     //Animate speach bubble dissapear
                     {
                        _dialogueController.AnimatorComponent.SetInteger ("Do", 2);
                        
                        //Action dissapear callback
                        RunDeferred (_dialogueController.AnimatorComponent.GetCurrentAnimatorStateInfo (0).length, () =>
                        {
                           mIsBubble = false;
                           _dialogueController.AnimatorComponent.enabled = false; //Finish display
                        });

                        // Callbacks run once the disappear clip has had time to play, which can
                        // differ from the delay that clears the bubble flag.
                        RunDeferred (_dialogueController.AnimatorComponent.GetAnimationClipLength("giver_bubble_disapp"), () => CallQGTalkedCallback());
                     }
                  };

                  RunDeferred (bubbleShowTime, appearCallback);
               }
            }
         }
      }
   }

   /// <summary>
   /// Воспроизвести аудиоклип
   /// </summary>
   public void PlaySound()
   {
      SoundController.PlaySound(this, this.audioClipOnClick);
   }

   private void CallQGTalkedCallback()
   {
      // All accumulated callbacks are invoked together, then cleared so each runs at most once.
      if (OnQGTalked != null)
      {
         OnQGTalked.Invoke ();
         OnQGTalked = null;
      }
   }

   private float fGetPositionOffsetByResolution()
   {
      // Wide screens (ratio above 1) need no correction; narrower ones shift in proportion, e.g.
      // ratio 0.75 speaking right gives 80 * 0.25 = 20.
      float ratio = ScreenController.I.Ratio;
      if (ratio > 1f)
         return 0f;

      float posOffset = speakingRight ? POSITION_OFFSET_RIGHT : POSITION_OFFSET_LEFT;
      return posOffset * (1f - ratio);
   }

   #region Editor

   [ContextMenu("Awake")]
   void Awake()
   {
      // The dialogue prefab is created here, so MoveYourBody must not run before Awake.
      UnityEngine.GameObject dialogueGO = Instantiate (Resources.Load("Dialogue")) as GameObject;
      _dialogueController = dialogueGO.GetComponent<DialogueController>();
      dialogueGO.transform.SetParent (_dialogueRoot);
      dialogueGO.transform.localPosition = Vector3.zero;
      dialogueGO.transform.localScale = Vector3.one;
      // A quest giver no world state reaches (a world not yet reached) speaks as its initial state.
      Init(State);
   }

   #endregion
}

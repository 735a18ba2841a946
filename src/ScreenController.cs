/*
 * Tracks the screen size reported by PlatformSpecificFactory, derives its aspect ratio and an
 * orientation category from it, and tells listeners when these change. Awake seeds the cached
 * width, height, ratio and type. Update polls every frame; on a size change it applies the new
 * resolution and recomputes ratio and type. It then sets isBusy so polling pauses until
 * DeferredRun sees Unity's Screen report the new size, and only after that are the events raised.
 */
using UnityEngine;

public class ScreenController : SSingleton<ScreenController>
{
    #region Events
    public static event System.Action ResolutionChanged_Event;
    public static event System.Action<ScreenType>   ScreenTypeChanged_Event;
    #endregion

    #region Constants
    private const float VERTICAL_ORIENTATION_FACTOR         = 1.25f;
    private const float SQUARE_VERTICAL_ORIENTATION_FACTOR  = 1f;
    private const float SQUARE_HORIZONTAL_ORIENTATION_FACTOR= 0.8f;
    #endregion

    #region Public variables
    public int              Height          { get { return height; } }
    public int              Width           { get { return width; } }
    public ScreenType       ScreenType      { get { return screenType; } }
    public float            Ratio           { get { return ratio; } }
    #endregion

    #region Private variables
    [SerializeField]  private int height;
    [SerializeField]  private int width;
    [SerializeField]  private ScreenType screenType;
    [SerializeField]  private float ratio;
    /// <summary>
    /// Blocks polling while a resolution change is pending; only the deferred callback clears it.
    /// </summary>
    private bool    isBusy = false;
    #endregion

    #region Class engine methods
    private void Awake()
    {
        GetScreenSize(out width, out height);
        ratio   = CalcRatio(width, height);
        screenType = DefineScreenType(ratio);
    }

    private void Update()
    {
        if (isBusy) { return; }
        
        int _width  = 0;
        int _height = 0;
        
        GetScreenSize(out _width, out _height);
        
        if (_width != width || _height != height)
        {
            width       = _width;
            height      = _height;

            Screen.SetResolution(width, height, Screen.fullScreen);
            
            this.ratio  = this.CalcRatio(width, height);
            ScreenType newScreenType = DefineScreenType(ratio);
            // Captured before screenType is overwritten so the deferred callback still knows
            // whether to raise ScreenTypeChanged_Event.
            var screenTypeChanged = newScreenType != screenType;
            this.screenType = newScreenType;

            isBusy = true;

            // The first delegate checks that Unity's Screen already reports the requested size;
            // the second clears isBusy and raises the events, so Update stays idle until it runs.
            DeferredRun.Run( 
                () =>   { return UnityEngine.Screen.width == width && UnityEngine.Screen.height == height; },
                () =>   { isBusy = false; CallEvents( screenTypeChanged ); } );
        }
    }
    #endregion

    #region Private methods
    private void CallEvents(bool screenTypeChanged)
    {
        if (ResolutionChanged_Event != null) { ResolutionChanged_Event(); }
        if (screenTypeChanged && ScreenTypeChanged_Event != null) { ScreenTypeChanged_Event(ScreenType); }
    }

    private float CalcRatio( int width, int height )
    {
        // Float division, so a zero height gives infinity (or NaN for 0x0) rather than an
        // exception.
        return ((float)width) / height;
    }

    private void GetScreenSize( out int width, out int height )
    {
        height  = PlatformSpecificFactory.GetScreenHeight();
        width   = PlatformSpecificFactory.GetScreenWidth();
    }
    
    private ScreenType DefineScreenType( float ratio )
    {
        // Inverted to height over width, so larger values mean taller screens: 1080x1920 gives
        // 1.78 and is Vertical, 1000x1000 gives exactly 1 and falls through to SquareHorizontal,
        // and 1920x1080 gives 0.5625 and is Horizontal.
        ratio   = 1 / ratio;

        if ( ratio > VERTICAL_ORIENTATION_FACTOR ) { return ScreenType.Vertical; }
        if ( ratio > SQUARE_VERTICAL_ORIENTATION_FACTOR ) { return ScreenType.SquareVertical; }
        if ( ratio > SQUARE_HORIZONTAL_ORIENTATION_FACTOR ) { return ScreenType.SquareHorizontal; }

        return ScreenType.Horizontal;
    }

    public float Get4_3Coeff()
    {
        const float     ratio_4_3 = 4.0f / 3.0f;
        const float     ratio_16_9 = 16.0f / 9.0f;

        float     screenratio = ((float)Width) / Height;

        // Folds portrait sizes onto landscape so only the shape matters, not the orientation.
        if (screenratio < 1)
        {
            screenratio = 1.0f / screenratio;
        }

        screenratio = UnityEngine.Mathf.Clamp(screenratio, ratio_4_3, ratio_16_9);

        float     range = ratio_16_9 - ratio_4_3;

        float     screens = screenratio - ratio_4_3;

        // Result lies in 0..1: 1024x768 gives 0, 1920x1080 gives 1, and 2560x1080 (about 2.37) is
        // clamped to 16:9 and also gives 1.
        return screens / range;
    }
    #endregion
}

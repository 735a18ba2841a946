/*
 * Picks a CanvasScaler reference resolution for the current screen type and scales it for screens
 * close to 4:3. Awake applies it once for the current type. When selfControlled, it also follows
 * ScreenTypeChanged events until destroyed. Other code can call ChangeReferenceResolution with
 * override resolutions.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class CanvasScalerResolutionChanger : MonoBehaviour 
{
    [SerializeField] 
    private Vector2 horizontalResolution;
    [SerializeField] 
    private Vector2 verticalResolution;
    [SerializeField] 
    private bool selfControlled = true;

    private CanvasScaler _scaler;
    private CanvasScaler scaler
    {
        // Looked up on first use. RequireComponent guarantees a CanvasScaler is present.
        get { if(_scaler == null) _scaler = GetComponent<CanvasScaler>(); return _scaler; }
    }
    
    private readonly float ResolutionCoeff_4_3 = 1.33f;

    private void Awake () 
    {
        if (selfControlled)
        {
            ScreenController.ScreenTypeChanged_Event += HandleScreenTypeChanged;
        }
        HandleScreenTypeChanged(SSingleton<ScreenController>.Instance.ScreenType);
    }

    private void HandleScreenTypeChanged(ScreenType type)
    {
        ChangeReferenceResolution(type);
    }
    
    public void ChangeReferenceResolution(ScreenType type, Vector2? horizontalResolution = null, Vector2? verticalResolution = null)
    {
        float coeff_4_3 = SSingleton<ScreenController>.I.Get4_3Coeff();

        // Both square types use the horizontal resolution. Any other type keeps the previous
        // resolution before the multiplier below is applied.
        if (type == ScreenType.Horizontal
            || type == ScreenType.SquareVertical
            || type == ScreenType.SquareHorizontal)
        {
            scaler.referenceResolution = horizontalResolution ?? this.horizontalResolution;
        }
        else if (type == ScreenType.Vertical)
        {
            scaler.referenceResolution = verticalResolution ?? this.verticalResolution;
        }

        // Lerp clamps the coefficient to [0, 1]. A coefficient of 0 multiplies by 1.33, 0.5
        // multiplies by 1.165, and 1 leaves the size unchanged.
        scaler.referenceResolution *= Mathf.Lerp(ResolutionCoeff_4_3, 1f, coeff_4_3);
    }
    
    private void OnDestroy() 
    {
        if (selfControlled)
        {
            ScreenController.ScreenTypeChanged_Event -= HandleScreenTypeChanged;
        }
    }
}

/// <summary>
/// In-app resolution outcomes: success, failure, invalid product or cancelled.
/// </summary>
public enum GADInAppResolution {
    RESOLUTION_SUCCESS,
    RESOLUTION_FAILURE,
    RESOLUTION_INVALID_PRODUCT,
    RESOLUTION_CANCELLED
}

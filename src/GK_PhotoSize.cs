/// <summary>
/// Photo size, small at 0 or normal at 1.
/// </summary>
public enum GK_PhotoSize
{
    GKPhotoSizeSmall = 0,
    GKPhotoSizeNormal = 1
}

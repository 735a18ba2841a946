/// <summary>
/// Gallery image format, PNG 0 or JPEG 1.
/// </summary>
public enum IOSGalleryLoadImageFormat {PNG, JPEG}

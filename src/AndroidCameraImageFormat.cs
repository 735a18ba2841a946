/*
 * Two camera image encodings for Android; JPG is 0, the default value.
 */
using UnityEngine;

public enum AndroidCameraImageFormat {JPG, PNG}

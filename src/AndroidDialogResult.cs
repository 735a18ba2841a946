/*
 * Six dialog outcomes on Android, YES being 0 and CLOSED last at 5.
 */
using UnityEngine;

public enum AndroidDialogResult {YES, NO, RATED, REMIND, DECLINED, CLOSED}

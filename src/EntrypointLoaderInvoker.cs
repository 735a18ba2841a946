/*
 * Starts EntrypointLoader's orientation lock, and with it the Entrypoint load, as soon as this
 * component wakes.
 */
using UnityEngine;

public class EntrypointLoaderInvoker : MonoBehaviour
{
    private void Awake()
    {
        SSingleton<EntrypointLoader>.I.LockOrientation();
    }
}

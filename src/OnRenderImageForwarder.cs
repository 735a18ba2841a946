/*
 * Passes Unity's OnRenderImage callback, with source and destination textures, on to subscribers
 * of event_OnRenderImage.
 */
using System;
using UnityEngine;

public class OnRenderImageForwarder : MonoBehaviour
{
    public event Action<RenderTexture, RenderTexture> event_OnRenderImage;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        if (event_OnRenderImage != null) {
            event_OnRenderImage(source, destination);
        }
    }
}

/*
 * Coroutine that lowers a source's volume linearly, by about startVolume every FadeTime seconds,
 * then stops the source and restores its original volume so it can be played again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class AudioFadeOut
{
    public static IEnumerator FadeOut(AudioSource audioSource, float FadeTime)
    {
        float startVolume = audioSource.volume;
        Debug.Log("fade0ut");
        while (audioSource.volume > 0)
        {
            audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }
        audioSource.Stop();
        Debug.Log("fadoutstop");
        audioSource.volume = startVolume;
    }
}

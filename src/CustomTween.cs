/*
 * Animates TextMeshPro text into a target string and then runs an optional callback. The text
 * first shows random characters. After a delay, each step locks in one more leading character
 * while the rest are rerolled. The coroutine is started on the text component itself, so that
 * component has to be active for it to run.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using DG.Tweening;
using System;
using System.Collections.Generic;

public static class CustomTween
{
    public static void Scramble(this TextMeshProUGUI txt, string text, float time, float delay = 0f, Action onCompl = null)
    {
        txt.StartCoroutine(enScramble(txt, text, time, delay, onCompl));
    }

    private static IEnumerator enScramble(TextMeshProUGUI txt, string text, float time, float delay, Action onCompl = null)
    {
        char[] tempText = text.ToCharArray();
        char[] textArr = text.ToCharArray();

        // Spreads time evenly across the characters, so time 2 over a 4-character string waits 0.5
        // s per step; with an empty string neither loop runs.
        float waitTime = time / text.Length;

        for (int x = 0; x < text.Length; x++)
        {
            // Unity's integer Range excludes its top bound, so each random character is ASCII 32
            // to 126.
            tempText[x] = Convert.ToChar(UnityEngine.Random.Range(32, 127));
        }

        txt.text = new string(tempText);

        yield return new WaitForSeconds(delay);

        for (int i = 0; i < text.Length; i++)
        {
            tempText[i] = textArr[i];
            for (int j = i + 1; j < text.Length; j++)
                tempText[j] = Convert.ToChar(UnityEngine.Random.Range(32, 127));
            txt.text = new string(tempText);
            Log.State("Scrambling");
            yield return new WaitForSeconds(waitTime);
        }

        // This wait uses unscaled time, unlike the steps above, so it still passes when the time
        // scale is zero.
        yield return new WaitForSecondsRealtime(.1f);
        if (onCompl != null)
        {
            onCompl();
            Log.State("Done scrambling");
        }
    }
}

/*
 * The game-wide coroutine host (Game.Coroutines): runs coroutines for plain classes that are not
 * components, plus small helpers that call an action once a condition holds or a frame has passed.
 */
using System;
using System.Collections;
using UnityEngine;

public class CoroutineRunner : MonoBehaviour
{
    /// <summary>
    /// Checks the predicate at once and then every frame; once it holds, waits delay seconds and
    /// calls action.
    /// </summary>
    public Coroutine StartWaitForPredicate(Func<bool> predicate, Action action, float delay = 0f)
    {
        return StartCoroutine(WaitForPredicate(predicate, action, delay));
    }

    public Coroutine StartWaitForNextFrame(Action action)
    {
        return StartCoroutine(WaitThen(null, action));
    }

    public Coroutine StartWaitForEndOfFrame(Action action)
    {
        return StartCoroutine(WaitThen(new WaitForEndOfFrame(), action));
    }

    /// <summary>
    /// Accepts a null handle; the handle is always cleared.
    /// </summary>
    public void StopAndClearCoroutine(ref Coroutine coroutine)
    {
        if (coroutine != null)
            StopCoroutine(coroutine);
        coroutine = null;
    }

    private static IEnumerator WaitForPredicate(Func<bool> predicate, Action action, float delay)
    {
        while (!predicate())
            yield return null;
        if (delay > 0f)
            yield return new WaitForSeconds(delay);
        action?.Invoke();
    }

    private static IEnumerator WaitThen(object wait, Action action)
    {
        yield return wait;
        action?.Invoke();
    }
}

/*
 * Resize contract that returns an IEnumerator, so callers can run it as a coroutine.
 */
using System.Collections;
using UnityEngine;

public interface IResizable
{
    IEnumerator Resize(Vector2 pSize, float pDuration);
}

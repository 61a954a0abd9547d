/*
 * Hosts coroutines on a lazily created GameObject that survives scene loads, and counts running
 * coroutines per key. StartCoroutineInParallel raises the count before starting; CountedRoutine
 * lowers it once the wrapped coroutine has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoroutineObject : MonoBehaviour
{
    static CoroutineObject mInstance;
    static Dictionary<string, int> mParallelCount = new Dictionary<string, int>();

    public static CoroutineObject GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new GameObject("CoroutineObject").AddComponent<CoroutineObject>();
            DontDestroyOnLoad(mInstance.gameObject);
        }
        return mInstance;
    }

    #region Parallel
    // Lance une coroutine comptée sous une clé, pour limiter le nombre de coroutines simultanées
    public static void StartCoroutineInParallel(string pKey, IEnumerator pRoutine)
    {
        // A new key starts from 0, so two calls with the same key read 2 until one of them ends.
        mParallelCount[pKey] = GetParallelCoroutine(pKey) + 1;
        GetInstance().StartCoroutine(CountedRoutine(pKey, pRoutine));
    }

    public static int GetParallelCoroutine(string pKey)
    {
        return mParallelCount.TryGetValue(pKey, out int lCount) ? lCount : 0;
    }

    static IEnumerator CountedRoutine(string pKey, IEnumerator pRoutine)
    {
        yield return GetInstance().StartCoroutine(pRoutine);
        mParallelCount[pKey]--;
    }
    #endregion
}

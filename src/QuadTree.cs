/*
 * Addresses quadtree nodes by digit strings: a child appends 0–3 to its parent's ident, and a
 * node's depth is its string length. GetAABB rebuilds a node's box from the root bounds by walking
 * the digits, and SqrDistance measures a point against that box.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuadTree
{
    public QuadTree(Bounds bounds, int treeDepth, int maxCached = 1000)
    {
        rootAABB = bounds;
        cache = new Dictionary<string, float>(maxCached);
        cachedIdents = new Queue<string>(maxCached);
        maxCacheCount = maxCached;

        depth = treeDepth;
    }

    public string[] GetChildren(string ident)
    {
        return new string[]{
            ident + "0",
            ident + "1",
            ident + "2",
            ident + "3"
        };
    }

    public string GetChild(string ident, int i)
    {
        return ident + i.ToString();
    }

    public bool IsLeaf(string ident)
    {
        // The root ident has length 1, so with treeDepth 3 the leaves are three-character idents.
        return ident.Length == depth;
    }

    public int GetLevel(string ident)
    {
        return ident.Length;
    }

    /// <summary>
    /// Caches results per ident in insertion order and evicts the oldest entry once maxCacheCount
    /// entries are stored.
    /// </summary>
    public float SqrDistance_deprec(string ident, Vector3 p)
    {
        if (!cache.ContainsKey(ident))
        {
            if (cachedIdents.Count >= maxCacheCount)
            {
                cache.Remove(cachedIdents.Dequeue());
            }
            float sqrDist = GetAABB(ident).SqrDistance(p);
            cachedIdents.Enqueue(ident);
            cache.Add(ident, sqrDist);
        }
        return cache[ident];
    }

    public float SqrDistance(string ident, Vector3 p)
    {
        return GetAABB(ident).SqrDistance(p);
    }


    /// <summary>
    /// The first character is skipped; digit i shifts the center by size·0.5^(i+1) in x and z. With
    /// a root 8 wide, ident "r2" gets a box 4 wide centered 2 units toward +x and +z; y and height
    /// stay the root's.
    /// </summary>
    public Bounds GetAABB(string ident)
    {
        float w = rootAABB.size.x;
        float hW = w / Mathf.Pow(2, ident.Length - 1);
        float x = rootAABB.center.x, y = rootAABB.center.y, z = rootAABB.center.z;
        float offset = 0.0f;
        for (int i = 1; i < ident.Length; ++i)
        {
            char c = ident[i];
            offset = w * Mathf.Pow(0.5f, i + 1);

            if (c == '0')
            {
                x -= offset;
                z += offset;
            }
            else if (c == '1')
            {
                x -= offset;
                z -= offset;
            }
            else if (c == '2')
            {
                x += offset;
                z += offset;
            }
            else
            {
                x += offset;
                z -= offset;
            }
        }

        return new Bounds(
                new Vector3(x, y, z),
                new Vector3(hW, rootAABB.size.y, hW)
                );
    }

    private Bounds rootAABB;
    private Dictionary<string, float> cache;
    private Queue<string> cachedIdents;
    private int maxCacheCount;
    private int depth;

}

/*
 * Event data carrying two read-only DataNode references, the new node and the previous one.
 */
using UnityEngine;

public class MenuChangedEventArgs : System.EventArgs
{
    public readonly DataNode NewNode;
    public readonly DataNode PreviousNode;

    public MenuChangedEventArgs(DataNode pNew, DataNode pPrevious)
    {
        NewNode = pNew;
        PreviousNode = pPrevious;
    }
}

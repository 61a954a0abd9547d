using System.Collections.Generic;

// Prévenu par le terrain des tuiles actives
public interface INodeUpdateListener
{
    void UpdateActiveNodes(List<string> activeTiles);
}

/*
 * Gives its Trees sprites from TreesController when enabled, but only if the controller's phase
 * name has changed since the last refresh. The i-th returned sprite goes to the i-th tree.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeHolder : MonoBehaviour
{
    public List<GameObject> Trees;
    public List<int> TreesNum;
    [SerializeField] private List<Sprite> _trees;
    private string _phaseTree;
   
    private void OnEnable()
    {
        if (_phaseTree == TreesController.Instance.PhaseTree)
            return;
        else
        {
            _phaseTree = TreesController.Instance.PhaseTree;
            _trees = TreesController.Instance.GetTreeSprites(Trees.Count);
            for (int i = 0; i < Trees.Count; i++)
            {
                Trees[i].GetComponent<SpriteRenderer>().sprite = _trees[i];
            }

            // The list returned by GetTreeSprites is the controller's own _returnedTrees, so
            // clearing it here lets the next request start empty.
            _trees.Clear();
        }
    }
}

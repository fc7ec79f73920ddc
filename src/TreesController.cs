/*
 * Keeps one sprite set per tree kind and hands out random, non-repeating sprites for the current
 * phase. PhaseTree uses GameController's Phase as an index into _phaseTree to get the kind's name.
 * GetTreeSprites copies the matching set and draws from it without replacement into the shared
 * _returnedTrees list, which callers such as TreeHolder clear after use. Instance is set in Awake.
 */
using Assets.Scripts.Extentions;
using System.Collections.Generic;
using UnityEngine;

public class TreesController : MonoBehaviour
{
    [SerializeField] private List<Sprite> _trees;
    [SerializeField] private List<Sprite> _birch;
    [SerializeField] private List<Sprite> _spruce;
    [SerializeField] private List<Sprite> _cypress;
    [SerializeField] private List<Sprite> _tempTrees;
    [SerializeField] private List<Sprite> _returnedTrees;
    [SerializeField] private List<string> _phaseTree;

    public string PhaseTree
    {
        // Phase is used directly as a list index, so it must be within _phaseTree's range.
        get { return _phaseTree[GameController.Instance.Phase]; }
    }

    public TreeHolder[] TreeHolders;
    public static TreesController Instance;
    private void Awake()
    {
        Instance = this;
    }

    public List<Sprite> GetTreeSprites(int num)
    {
        List<Sprite> _treesTemp = new List<Sprite>();
        _treesTemp.Clear();
        // A name matching none of the four kinds leaves the temporary list empty, so nothing is
        // added.
        if (PhaseTree == "tree")
        {
            for (int i = 0; i < _trees.Count; i++)
            {
                _treesTemp.Add(_trees[i]);
            }
        }
        else if (PhaseTree == "birch")
        {
            for (int i = 0; i < _birch.Count; i++)
            {
                _treesTemp.Add(_birch[i]);
            }
        }
        else if (PhaseTree == "spruce")
        {
            for (int i = 0; i < _spruce.Count; i++)
            {
                _treesTemp.Add(_spruce[i]);
            }
        }
        else if (PhaseTree == "cypress")
        {
            for (int i = 0; i < _cypress.Count; i++)
            {
                _treesTemp.Add(_cypress[i]);
            }
        }
        // The loop runs num + 1 times and stops adding once the set runs out: with num 3 and a set
        // of 5 sprites, 4 are returned; with a set of 2, only 2.
        for (int i = 0; i <= num; i++)
        {
            if (_treesTemp.Count > 0)
            {
                // Integer Random.Range excludes the maximum, so any remaining index can be picked;
                // removing the picked sprite afterwards keeps it from repeating.
                Sprite Tree = _treesTemp[Random.Range(0, _treesTemp.Count)];
                _returnedTrees.Add(Tree);

                _treesTemp.Remove(Tree);
            }
        }

        // The field itself is returned and keeps its items until the caller clears it.
        return _returnedTrees;
    }
}

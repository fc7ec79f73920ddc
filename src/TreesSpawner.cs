/*
 * Holds three island-size flags and a TreeHolder reference, and has no behaviour of its own.
 */
using UnityEngine;

public class TreesSpawner : MonoBehaviour
{
    public bool BigIsland;
    public bool MidIsland;
    public bool SmlIsland;
    private TreeHolder _treeHolder;
}

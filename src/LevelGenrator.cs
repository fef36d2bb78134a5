/*
 * Holds the level's night flag and nav mesh surface behind a static instance, which Awake sets
 * when the object activates.
 */
using UnityEngine;
using UnityEngine.AI;

public class LevelGenrator : MonoBehaviour
{
    public static LevelGenrator instance;

    public bool nightMode;
    public NavMeshSurface navMeshSurface;

    private void Awake()
    {
        instance = this;
    }

    public bool NightModeStatus()
    {
        return nightMode;
    }

    public void NavMeshReresh()
    {
        navMeshSurface.BuildNavMesh();
    }
}

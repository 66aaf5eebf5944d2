using UnityEngine;

/// <summary>
/// Pools of the small world effects, reused instead of made for every step or splash.
/// </summary>
public class PoolService : MonoBehaviour
{
    public static PoolService Instance;

    public GameObjectPool WaterRipplePool;
    public GameObjectPool WalkingDustPool;
    public GameObjectPool LeafImpactPool;

    private void Awake()
    {
        Instance = this;
    }
}

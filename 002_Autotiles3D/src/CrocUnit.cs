/// <summary>
/// Croc, the follower tagged "Freddy" that walks behind the player; water zones, WaitForCroc and
/// the player's TurnToFaceFollower reach it through Instance.
/// </summary>
public class CrocUnit : NPCFollowUnit
{
    public static CrocUnit Instance;

    /// <summary>
    /// Set here rather than in Awake, since an Awake of its own would hide NPCUnit's, which
    /// registers the unit for saving.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Instance = this;
    }
}

/// <summary>
/// Contract for objects that react to a push, given the squared velocity.
/// </summary>
interface IPushable
{
    public void OnPush(float sqrdVelocity);
}

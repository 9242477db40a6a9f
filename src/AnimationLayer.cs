/// <summary>
/// Spine track indices: track 0 holds the idle/move loop, track one the attacks and skills played over it.
/// </summary>
public static class AnimationLayer
{
    public const int one = 1;
}

/// <summary>
/// Three camera modes, FOLLOW_CURSOR = 0 through FIXED = 2.
/// </summary>
public enum CameraType
{
    FOLLOW_CURSOR,
    LOOK_TARGET,
    FIXED
}

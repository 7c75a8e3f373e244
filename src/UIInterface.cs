/// <summary>
/// Enums for audio play options and pool kinds.
/// </summary>
public enum PlayAudioOptions
{
    None = 0,
    StopSame = 1,
    IgnoreSame = 2
}

public enum PoolType
{
    UnitImage,
    Event
}

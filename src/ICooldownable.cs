/// <summary>
/// Contract for a timed cooldown that can be started, queried for progress and updated.
/// </summary>
public interface ICooldownable
{
    float cooldown { get; }
    float remainingCooldown { get; }
    bool isCooldownDone { get; }
    void startCooldown();

    void Update();
}

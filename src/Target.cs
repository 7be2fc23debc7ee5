/// <summary>
/// The marker where the rope will stick.
/// </summary>
public class Target : BossSpawnFeedback
{
}

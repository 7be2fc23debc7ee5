/// <summary>
/// A menu button.
/// </summary>
public class TouchButton : TouchableEvents
{
}

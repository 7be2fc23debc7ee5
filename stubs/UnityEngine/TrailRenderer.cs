// Stand-in for the Unity engine's TrailRenderer: a renderer of a trail that lasts some time.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}

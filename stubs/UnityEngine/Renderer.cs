// Stand-in for the Unity engine's Renderer: shown or hidden, with a material; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        private Material _material;

        // Made on first use when none was given.
        public Material material
        {
            get { return _material ?? (_material = new Material()); }
            set { _material = value; }
        }
    }
}

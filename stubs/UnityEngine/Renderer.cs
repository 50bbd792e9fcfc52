// Stand-in for the engine's renderers and Animation: nothing is drawn; they keep what the scripts set.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Sprite : Object { }

    public class Animation : Behaviour
    {
        public string clip = "";
        public string playing { get; private set; }

        public bool Play() { return Play(clip); }

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public void Stop() { playing = null; }
    }
}

// Stand-in for the 2D Toolkit sprite: keeps the name of the sprite it is set to.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    public string spriteName { get; private set; }

    public void SetSprite(string spriteName) { this.spriteName = spriteName; }
}

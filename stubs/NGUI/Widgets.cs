// Stand-in for the NGUI widgets the scripts use: nothing is drawn; each keeps what the scripts set.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color { get; set; } = new Color(1, 1, 1, 1);
}

public class UISprite : UIWidget
{
    public string spriteName { get; set; }

    // Sizes the widget to its sprite; there is no art, so nothing changes.
    public void MakePixelPerfect() { }
}

public class UI2DSprite : UIWidget
{
    public float fillAmount { get; set; } = 1;
    public Sprite sprite2D { get; set; }
}

public class UILabel : UIWidget
{
    public string text { get; set; }
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset;
}

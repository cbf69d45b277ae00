// Stand-in for NGUI's widgets and panel: colour, alpha, text and texture are kept, nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }
}

public class UILabel : UIWidget
{
    public string text;
    public int fontSize;
}

public class UISprite : UIWidget
{
    public Texture mainTexture;

    /// <summary>NGUI re-finds the sprite's panel here; without drawing there is no panel to find.</summary>
    public void ParentHasChanged()
    {
    }
}

public class UITexture : UIWidget
{
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

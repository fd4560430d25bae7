// Stand-in for NGUI's widgets: UIWidget (size, color, depth) and the label, sprite and texture it draws.
using UnityEngine;

public class UIWidget : UIRect
{
    [SerializeField]
    int widgetWidth = 100;
    [SerializeField]
    int widgetHeight = 100;

    public Color color = Color.white;
    public int depth;
    UIDrawCall mDrawCall;

    public UIDrawCall drawCall => mDrawCall ?? (mDrawCall = new UIDrawCall());

    public int width
    {
        get { return widgetWidth; }
        // Here the value is stored as given; NGUI's UIWidget raises a value below minWidth to
        // minWidth.
        set { widgetWidth = value; }
    }

    public int height
    {
        get { return widgetHeight; }
        set { widgetHeight = value; }
    }

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    public virtual Texture mainTexture { get; set; }

    protected override Vector2 size => new Vector2(widgetWidth, widgetHeight);

    protected override void Resize(float w, float h)
    {
        width = Mathf.RoundToInt(w);
        height = Mathf.RoundToInt(h);
    }
}

public class UILabel : UIWidget
{
    [SerializeField]
    string labelText = "";

    public string text
    {
        get { return labelText; }
        set { labelText = value ?? ""; }
    }
}

public class UILabelLegacy : UILabel
{
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    [SerializeField]
    Texture texture;

    public override Texture mainTexture
    {
        get { return texture; }
        set { texture = value; }
    }
}

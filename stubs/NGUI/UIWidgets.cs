// Stand-in for NGUI's UIRect, UIWidget, UILabel and UISprite: widgets that hold their values
// (color, alpha, size, text, sprite, fill). Nothing is drawn and anchors are not laid out.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();

    Transform anchorTarget;

    // The nearest UIRect on an ancestor.
    public UIRect parent
    {
        get
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                UIRect r = t.GetComponent<UIRect>();
                if (r != null) return r;
            }
            return null;
        }
    }

    // Records the anchor target (null clears it); no layout follows.
    public void SetAnchor(Transform t)
    {
        anchorTarget = t;
    }
}

public class UIWidget : UIRect
{
    Color mColor = Color.white;
    int mWidth = 100;
    int mHeight = 100;

    public Color color { get { return mColor; } set { mColor = value; } }

    public float alpha
    {
        get { return mColor.a; }
        set { Color c = mColor; c.a = value; mColor = c; }
    }

    public int width { get { return mWidth; } set { mWidth = value; } }

    public int height { get { return mHeight; } set { mHeight = value; } }

    // No sprite art: the size stays as it is.
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    string mText = "";

    public string text { get { return mText; } set { mText = value; } }
}

public class UISprite : UIWidget
{
    string mSpriteName;
    float mFillAmount = 1f;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

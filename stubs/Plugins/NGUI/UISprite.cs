// Stand-in for NGUI's UISprite: a widget showing one sprite of an atlas, kept by name; nothing is
// drawn.
public class UISprite : UIWidget
{
    public string spriteName;
}

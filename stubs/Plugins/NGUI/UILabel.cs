// Stand-in for NGUI's UILabel: a widget showing a text. It keeps the text (and, from UIWidget,
// colour and anchors) for the host to print; nothing is drawn.
public class UILabel : UIWidget
{
    public string text = string.Empty;
}

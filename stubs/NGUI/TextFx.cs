// Stand-in for TextFx (animated text for NGUI): the text is set at once.
namespace TextFx
{
    public class TextFxNGUI : UILabel
    {
        public void SetText(string text) { this.text = text; }
    }
}

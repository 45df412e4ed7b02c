// Stand-in for the ArabicSupport plugin, which reshapes Arabic text for display. The game only
// imports its namespace and has no Arabic texts, so the fixer hands its input back.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string text)
        {
            return text;
        }
    }
}

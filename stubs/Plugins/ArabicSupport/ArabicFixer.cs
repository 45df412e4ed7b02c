// Stand-in for the ArabicSupport plugin, which reshapes Arabic text for display. The game only
// imports its namespace and has no Arabic texts, so the fixer has nothing to do.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
    }
}

// Stand-in for AlleTro's AchievementInfo: one Google Play Games achievement as the native bridge
// reports it (its id and whether the player has it).
namespace AlleTro
{
    public class AchievementInfo
    {
        public string Id;
        public bool Obtained;

        public AchievementInfo(string id, bool obtained)
        {
            Id = id;
            Obtained = obtained;
        }
    }
}

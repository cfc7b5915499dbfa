namespace Assets.Script.Manager
{
    // The range of Config/Achievement.csv ids that the achievement panel lists.
    public enum AchievementType
    {
        Growth = 1,
        GetDataBossMax = 21,
    }
}

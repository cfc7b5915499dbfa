namespace Assets.Script.Manager
{
    // The server's state of an achievement (AchievementConf.State).
    public enum AchievementState
    {
        UnComplete = 0,
        CanExcute = 1,
        Finish = 2,
    }
}

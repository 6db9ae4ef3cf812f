namespace SharedSystems
{
    public enum Systems
    {
        Ads,
        Analytics,
        Audio,
        Server,
        Quests
    }
}

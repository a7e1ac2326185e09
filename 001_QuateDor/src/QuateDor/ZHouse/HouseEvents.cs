namespace QuateDor.ZHouse
{
    /// <summary>
    /// Names of the house editor's events (EventDispatcher keys).
    /// </summary>
    public static class HouseEvents
    {
        public const string SetTitleName = "SetTitleName";
        public const string ReStartAutoSaveTimer = "ReStartAutoSaveTimer";
        public const string EnterDraw3D = "EnterDraw3D";
        public const string GetUserInfo = "GetUserInfo";
    }
}

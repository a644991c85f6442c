// Stand-in for the analytics service's ready-made events.
namespace MelriLor.Analytics
{
    public static class Analytics
    {
        public static AnalyticEvent UserInfoEvent()
        {
            return new AnalyticEvent("UserInfo");
        }
    }
}

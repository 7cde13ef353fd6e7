using Facebook.Unity;

public static class FBAppEvents
{
    public static void LaunchEvent()
    {
        FB.ActivateApp();
    }
}

using System;
using System.Linq;
using Facebook.Unity;

public static class FBLogin
{
    const string PublishActions = "publish_actions";

    public static bool HavePublishActions
    {
        get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.Permissions.Contains(PublishActions); }
    }

    /// <summary>
    /// Signs in asking for publish permission, then calls back whether or not it was granted.
    /// </summary>
    public static void PromptForPublish(Action callback)
    {
        FB.LogInWithPublishPermissions(new[] { PublishActions }, result => callback());
    }
}

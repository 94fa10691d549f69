// Stands in for the social network's sign-in SDK: a plain sign-in that answers a fixed account on
// the next frame (no network), and app invitations that report success.
using System;
using UnityEngine;

namespace SocialSignIn
{
    public class SocialAccount
    {
        public string UserId;
        public string Email;
    }

    public static class SocialSdk
    {
        public static void LogIn(Action<SocialAccount> callback)
        {
            EngineHost.RunOnMainThread(() => callback(new SocialAccount { UserId = "100000000000001", Email = "player@example.com" }));
        }

        public static void AppInvite(string appLink, Action<bool> callback)
        {
            Debug.Log("App invite: " + appLink);
            EngineHost.RunOnMainThread(() => callback(true));
        }
    }
}

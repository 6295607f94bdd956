// Stand-in for Google Play Games (GooglePlayGames, .BasicApi): sign-in is a device service, so the
// local user signs in as the machine's user.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public ILocalUser localUser { get; } = new PlayGamesLocalUser();

        public static PlayGamesPlatform Activate()
        {
            var platform = new PlayGamesPlatform();
            Social.Active = platform;
            return platform;
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string id { get; private set; }
        public string userName { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            id = Environment.UserName;
            userName = Environment.UserName;
            authenticated = true;
            callback(true);
        }
    }
}

// Stand-in for the sign-in and social services plugin: what would open is printed.
using UnityEngine;

namespace SocialServices
{
    public class SocialServiceBinder
    {
        private static SocialServiceBinder _instance;

        public static SocialServiceBinder Instance
        {
            get { return _instance; }
        }

        public static void InitInstance()
        {
            _instance = new SocialServiceBinder();
            Debug.Log("SocialServices: the player signs in");
        }

        public void ShowDefaultLeaderboard()
        {
            Debug.Log("SocialServices: the leaderboard opens");
        }

        public void ShowDefaultAchievementsUI()
        {
            Debug.Log("SocialServices: the achievements screen opens");
        }
    }
}

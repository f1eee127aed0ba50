// Stand-in for the VascoGames publisher SDK: Singleton<T>, the "more games" page and the rate-me popup (both log).
namespace VascoGames.Common
{
    public abstract class Singleton<T> where T : Singleton<T>, new()
    {
        static T instance;
        public static T Instance => instance ??= new T();
    }
}

namespace VascoGames.MoreGames
{
    public class MoreGamesManager : VascoGames.Common.Singleton<MoreGamesManager>
    {
        public void Show() { UnityEngine.Debug.Log("More games: shown"); }
    }
}

namespace VascoGames.Rateme
{
    public class RatemeHandler : VascoGames.Common.Singleton<RatemeHandler>
    {
        public void SecureShowNow() { UnityEngine.Debug.Log("Rate me: shown"); }
    }
}

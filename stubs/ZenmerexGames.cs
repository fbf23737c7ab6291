// Stand-in for the studio's shared package: the cross-promotion panel and the store-rating prompt
// are written to the console instead of shown.
using UnityEngine;

namespace ZenmerexGames.Common {
    public static class Singleton<T> where T : MonoBehaviour, new () {
        /// <summary>
        /// The scene's T, else a new object holding one.
        /// </summary>
        public static T Instance {
            get { return Object.FindObjectOfType<T> () ?? new GameObject (typeof (T).Name).AddComponent<T> (); }
        }
    }

    public class MoreGamesManager : MonoBehaviour {
        public void Show () {
            Debug.Log ("More games panel shown");
        }
    }
}

namespace ZenmerexGames.Rateme {
    public class RatemeHandler : MonoBehaviour {
        public void SecureShowNow () {
            Debug.Log ("Rate prompt shown");
        }
    }
}

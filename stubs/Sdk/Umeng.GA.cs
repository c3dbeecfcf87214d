// Stand-in for Umeng.GA, the game-analytics class of the outside Umeng SDK (level start, finish
// and fail). There is no analytics service here: each call logs its event with Debug.Log and
// returns.
using UnityEngine;

namespace Umeng
{
    public static class GA
    {
        public static void StartLevel(string level)
        {
            Debug.Log("Umeng StartLevel " + level);
        }

        public static void FinishLevel(string level)
        {
            Debug.Log("Umeng FinishLevel " + level);
        }

        public static void FailLevel(string level)
        {
            Debug.Log("Umeng FailLevel " + level);
        }
    }
}

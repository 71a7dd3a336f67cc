// Stand-in for the anti-cheat library's detector: it keeps the callback, and since nothing here is
// obscured, nothing is ever detected.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public static class ObscuredCheatingDetector
    {
        private static Action _onDetected;

        public static void StartDetection(Action callback)
        {
            _onDetected = callback;
        }
    }
}

// Stand-in for the Android utilities plugin: opening the store's review page is printed.
using UnityEngine;

namespace Prime31
{
    public static class EtceteraAndroid
    {
        public static void openReviewPageInPlayStore(bool inBrowser)
        {
            Debug.Log("EtceteraAndroid: the store's review page opens");
        }
    }
}

// Stand-in for the Heyzap ad network (not its code): ads are only logged, and every rewarded video is watched to the end.
using System;
using UnityEngine;
using VallaTra.Utils;

namespace Vallatra.Ad
{
    public class HeyzapAd : Singleton<HeyzapAd>
    {
        public void ShowInterstitial()
        {
            Debug.Log("Heyzap: interstitial shown");
        }

        /// <summary>
        /// Shows a rewarded video; onCompleted is called once it was watched to the end.
        /// </summary>
        public void ShowRewardedVideo(Action onCompleted)
        {
            Debug.Log("Heyzap: rewarded video watched to the end");
            onCompleted();
        }
    }
}

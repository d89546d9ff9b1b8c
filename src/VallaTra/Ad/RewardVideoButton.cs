using System;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Utils;

namespace Vallatra.Ad
{
    /// <summary>
    /// Sits on a UI Button: a click plays a rewarded video and pays the reward it holds once the video was watched to
    /// the end.
    /// </summary>
    public class RewardVideoButton : MonoBehaviour
    {
        private Action reward;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(ShowVideo);
        }

        /// <summary>
        /// Replaces the reward held, since callers set it again on every rebuild.
        /// </summary>
        public void SetReward(Action onRewarded)
        {
            reward = onRewarded;
        }

        private void ShowVideo()
        {
            Singleton<HeyzapAd>.Instance.ShowRewardedVideo(delegate
            {
                if (reward != null)
                {
                    reward();
                }
            });
        }
    }
}

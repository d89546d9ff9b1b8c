/*
 * Runs a race quest. On Start it puts the player at the start pose with input off, shows a 3-2-1
 * countdown, and arms the race points one at a time. RacePoint reports the player through
 * PlayerEnter, which hides the current point and shows the next, finishing the level after the
 * last one. RaceContestant reports through ContestantArrived, which loses the quest as soon as any
 * contestant arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VallaTra.Sound;
using VallaTra.Game;
using DG.Tweening;
using UnityEngine.UI;
using VallaTra.Utils;
using MalbersAnimations;

namespace VallaTra.Data.Levels {
    public class RaceQuest : MonoBehaviour {
        public Text countdownText;
        public Transform playerStartPos;
        public RacePoint[] points;
        public Transform[] contestantPos;
        public RaceContestant[] contestants;

        int currentPlayerPointIndex;

        void Start() {
            var player = GameState.instance.player.transform;
            player.position = playerStartPos.position;
            player.rotation = playerStartPos.rotation;
            player.gameObject.GetComponent<MalbersInput>().enabled = false;
            // Input comes back after 3 s of scaled time, in line with the countdown below, whose
            // final text starts at about 3.0 s.
            StartCoroutine(EnablePlayerInputAfter(player.gameObject.GetComponent<MalbersInput>(), 3));
            // Points fall back to child RacePoints only when none are assigned; at least one must
            // exist, since points[0] is shown next.
            if (points == null || points.Length == 0) {
                points = GetComponentsInChildren<RacePoint>();
            }
            for (int i = 0; i < points.Length; i++)
                points[i].gameObject.SetActive(false);
            points[0].gameObject.SetActive(true);
            currentPlayerPointIndex = 0;
            for (int i = 0; i < contestants.Length; i++) {
                // contestantPos is indexed in step with contestants, so it needs at least as many
                // entries.
                contestants[i].Initialize(this, contestantPos[i]);
            }
            for (int i = 0; i < points.Length; i++) {
                points[i].Initialize(this);
            }
            StartAnimationCountdown(countdownText);
        }

        IEnumerator EnablePlayerInputAfter(MalbersInput input, float delay) {
            yield return new WaitForSeconds(delay);
            input.enabled = true;
        }

        /// <summary>
        /// Each step scales the text from zero to full over 0.8 s, then waits 0.2 s before the
        /// next: "3" runs from 0 to 0.8 s, "2" from 1.0 to 1.8 s, "1" from 2.0 to 2.8 s and the
        /// start text from 3.0 to 3.8 s, after which the text is hidden.
        /// </summary>
        void StartAnimationCountdown(Text countdownText) {
            countdownText.gameObject.SetActive(true);
            RectTransform rTrans = countdownText.gameObject.GetComponent<RectTransform>();
            rTrans.localScale = Vector3.zero;
            SoundController.Instance.Play("countdown");
            countdownText.text = "3";
            rTrans.DOScale(1, 0.8f).OnComplete(() => {
                countdownText.text = "2";
                rTrans.localScale = Vector3.zero;
                rTrans.DOScale(1, 0.8f).SetDelay(0.2f).OnComplete(() => {
                    countdownText.text = "1";
                    rTrans.localScale = Vector3.zero;
                    rTrans.DOScale(1, 0.8f).SetDelay(0.2f).OnComplete(() => {
                        countdownText.text = Singleton<LocalizationService>.Instance.GetTextByKey("startRace");
                        rTrans.localScale = Vector3.zero;
                        rTrans.DOScale(1, 0.8f).SetDelay(0.2f).OnComplete(() => {
                            countdownText.gameObject.SetActive(false);
                        });
                    });
                });
            });
        }

        /// <summary>
        /// The argument is not checked and each call advances one point, so points must be entered
        /// in order; this holds while only the current point is active.
        /// </summary>
        internal void PlayerEnter(RacePoint racePoint) {
            points[currentPlayerPointIndex].gameObject.SetActive(false);
            currentPlayerPointIndex++;
            if (currentPlayerPointIndex < points.Length) {
                points[currentPlayerPointIndex].gameObject.SetActive(true);
            } else {
                GameState.instance.LevelFinished();
            }
        }

        internal void ContestantArrived(RaceContestant raceContestant) {
            GameState.instance.LoseQuest();
        }
    }
}

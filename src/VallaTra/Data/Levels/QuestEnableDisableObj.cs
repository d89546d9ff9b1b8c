/*
 * While this object is enabled, hides the scene objects named in disableForMission and shows them
 * again when it is disabled. GameObject.Find only sees active objects, so names that are not found
 * or are already hidden are skipped and left untouched on disable. disabledObjs keeps the same
 * indexes as the name list.
 */
using UnityEngine;

namespace VallaTra.Data.Levels {
    public class QuestEnableDisableObj : MonoBehaviour {
        [SerializeField]
        private string[] disableForMission;

        private GameObject[] disabledObjs;

        void OnEnable() { 
            disabledObjs = new GameObject[disableForMission.Length];
            for (int i = 0; i < disableForMission.Length; i++) {
                var tmp = GameObject.Find(disableForMission[i]);
                if (tmp != null) {
                    tmp.SetActive(false);
                    disabledObjs[i] = tmp;
                }
            }
        }

        void OnDisable() {
            for (int i = 0; i < disableForMission.Length; i++) {
                if (disabledObjs[i] != null) {
                    disabledObjs[i].SetActive(true);
                }
            }
        }
    }
}

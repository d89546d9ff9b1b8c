/*
 * Runs the family panel. Opening it pauses game time, builds one FamilyElement row per character
 * in the skill data and scales the panel in; closing hides it and resumes time. Rows call back
 * into this controller to rebuild the list, open the skin menu, make a baby through
 * FamilyController, or show an error in the fading text. FillContainerWithData is the single
 * rebuild path, and both Refresh and closing the skin menu go through it.
 */
using System.Collections.Generic;
using VallaTra.Data;
using VallaTra.Game;
using VallaTra.Skills;
using VallaTra.Utils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Family
{
    public class FamilyInfoController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectFamily;
        [SerializeField]
        private GUITextFadeOut textMessage;
        [SerializeField]
        private FamilyController familyController;
        [SerializeField]
        private GameObject familyElementPrefab;
        [SerializeField]
        private GameObject familyGameobject;
        [SerializeField]
        private Transform container;
        [SerializeField]
        private Button openButton;
        [SerializeField]
        private Button closeButton;
        [SerializeField]
        private GameTimeController time;
        [SerializeField]
        [Space]
        private FamilyChangeSkinMenu changeSkinMenu;
        [SerializeField]
        private Button closeChangeSkinMenu;
        [SerializeField]
        private GameObject familyChangeSkinObj;

        private static SaveData saveData;
        private SkillData data;

        private List<GameObject> familyElements;

        private void Start()
        {
            openButton.onClick.AddListener(() =>
            {
                familyGameobject.SetActive(true);
                FillContainerWithData();
                time.Pause();
                textMessage.Reset();

                rectFamily.localScale = Vector3.zero;
                // SetUpdate(true) makes the DOTween scale ignore Time.timeScale, so the 0.5 s
                // pop-in plays even if the pause has set the time scale to zero.
                rectFamily.DOScale(1, 0.5f).SetUpdate(true);
            });

            closeButton.onClick.AddListener(() =>
            {
                familyGameobject.SetActive(false);
                time.Resume();
            });

            // The list and data references are set after the listeners are added; the listeners
            // only run on a later click.
            data = Singleton<GameData>.Instance.skillData;
            saveData = Singleton<GameData>.Instance.saveData;
            familyElements = new List<GameObject>();


            closeChangeSkinMenu.onClick.AddListener(() =>
            {
                familyChangeSkinObj.SetActive(false);
                // Rows are rebuilt after closing so the avatars show the newly chosen skin.
                FillContainerWithData();
            });
        }

        internal void ChangeSkinFor(SkillData.CharacterSkills character)
        {
            // Activated before OpenFor, which builds nothing while its own familyGameobject is
            // inactive in the hierarchy.
            familyChangeSkinObj.SetActive(true);
            changeSkinMenu.OpenFor(character);
        }

        public void FillContainerWithData()
        {
            // A hidden panel is not rebuilt; opening it triggers the rebuild.
            if (!familyGameobject.activeInHierarchy)
            {
                return;
            }
            // Old rows are destroyed and forgotten first, so each call leaves exactly one row per
            // character, in list order.
            for (int i = 0; i < familyElements.Count; i++)
            {
                Destroy(familyElements[i]);
            }
            familyElements.Clear();

            foreach (SkillData.CharacterSkills item in data.characters)
            {
                GameObject go = Instantiate(familyElementPrefab, container, false);
                familyElements.Add(go);
                FamilyElement element = go.GetComponent<FamilyElement>();
                element.Setup(this, item);
            }
        }

        internal void Refresh()
        {
            FillContainerWithData();
        }

        internal void MakeBaby()
        {
            familyController.MakeBaby();
        }

        /// <summary>
        /// Only the message is shown; the character and the rejected name are not used.
        /// </summary>
        internal void ErrorChangingName(SkillData.CharacterSkills character, string newName, string errMessage)
        {
            textMessage.WriteRealtime(errMessage);
        }

        /// <summary>
        /// Chooses the message from the child count and the level the next child needs. For
        /// example, two children at level 7 give the player's name followed by the level-10 text.
        /// Four or more children, or any case not matched, give the general cannot-have-children
        /// text.
        /// </summary>
        internal void ErrorMakingBaby(int childCount, int playerLvl)
        {
            var player = Singleton<GameData>.Instance.skillData.GetPlayerStats();
            string errMessage = string.Empty;
            if (childCount == 0 && playerLvl < 3)
            {
                errMessage = player.Name + " " + Singleton<LocalizationService>.Instance.GetTextByKey("familyMustBeAtLvl3");
            }
            else if (childCount == 1 && playerLvl < 6)
            {
                errMessage = player.Name + " " + Singleton<LocalizationService>.Instance.GetTextByKey("familyMustBeAtLvl6");
            }
            else if (childCount == 2 && playerLvl < 10)
            {
                errMessage = player.Name + " " + Singleton<LocalizationService>.Instance.GetTextByKey("familyMustBeAtLvl10");
            }
            else if (childCount == 3 && playerLvl < 20)
            {
                errMessage = player.Name + " " + Singleton<LocalizationService>.Instance.GetTextByKey("familyMustBeAtLvl20");
            }
            else if (childCount >= 4)
            {
                errMessage = Singleton<LocalizationService>.Instance.GetTextByKey("familyCantHaveChildrenNow");
            }
            else
            {
                errMessage = Singleton<LocalizationService>.Instance.GetTextByKey("familyCantHaveChildrenNow");
            }
            textMessage.WriteRealtime(errMessage);
        }
    }
}

/*
 * Builds a list of skin choices for one family character. Each open destroys the previous entries
 * and creates one element per skin in the customization data, giving each element the character,
 * this menu, its own skin and the character's current skin. ChangedSkin is the path back: it
 * re-runs Setup on the first CustomizationMate in the scene that is bound to that character.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VallaTra.Utils;
using VallaTra.Data;
using VallaTra.Menu.Customization;
using VallaTra.Skills;

namespace VallaTra.Family
{
    public class FamilyChangeSkinMenu : MonoBehaviour
    {
        public GameObject familyGameobject;
        public GameObject familySkinElementPrefab;
        public Transform container;

        private List<GameObject> familyElements;

        private void Awake()
        {
            familyElements = new List<GameObject>();
        }

        public void OpenFor(SkillData.CharacterSkills character)
        {
            // Nothing is rebuilt while the menu object is inactive, so callers must activate it
            // first.
            if (!familyGameobject.activeInHierarchy)
            {
                return;
            }

            for (int i = 0; i < familyElements.Count; i++)
            {
                Destroy(familyElements[i]);
            }
            familyElements.Clear();

            // The current skin is looked up by character.avatarNum, which has to be a valid index
            // into the same skins array.
            for (int i = 0; i < Singleton<GameData>.Instance.customiztionData.skins.Length; i++)
            {
                GameObject go = Instantiate(familySkinElementPrefab, container, false);
                familyElements.Add(go);
                FamilySkin skinFamily = go.GetComponent<FamilySkin>();
                Skin selectSkin = Singleton<GameData>.Instance.customiztionData.skins[character.avatarNum];
                skinFamily.Setup(i, character, this, Singleton<GameData>.Instance.customiztionData.skins[i], selectSkin);
            }
        }

        internal void ChangedSkin(SkillData.CharacterSkills character)
        {
            CustomizationMate[] mates = FindObjectsOfType<CustomizationMate>();
            for (int i = 0; i < mates.Length; i++)
            {
                if (mates[i].character == character)
                {
                    mates[i].Setup(mates[i].character);
                    break;
                }
            }
        }
    }
}

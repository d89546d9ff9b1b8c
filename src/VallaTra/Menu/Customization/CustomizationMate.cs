/*
 * Shows a character's avatar skin on a mesh. It copies the skin texture picked by avatarNum into
 * the main texture of the renderer's first material.
 */
using VallaTra.Utils;
using VallaTra.Skills;
using VallaTra.Data;
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    public class CustomizationMate : MonoBehaviour
    {
        [HideInInspector]
        public SkillData.CharacterSkills character;
        public SkinnedMeshRenderer charRenderer;

        public void Setup (SkillData.CharacterSkills charact)
        {
            character = charact;

            // avatarNum must be a valid index into the skins array.
            charRenderer.materials[0].SetTexture("_MainTex", Singleton<GameData>.Instance.customiztionData.skins[charact.avatarNum].playerSkin);
        }
    }

}

/*
 * Asset holding customization state: the skin and hat catalogs with their bought flags and prices,
 * the indices of the selected skin and hat, and flags for first launch and the tutorial.
 */
using UnityEngine;

namespace VallaTra.Menu.Customization
{
    [CreateAssetMenu(fileName = "Customization Data", menuName = "Data/Customization Data", order = 2)]
    public class CustomizationData : ScriptableObject
    {
        public bool firstLaunch;
        public bool showTutorial;
        public Skin[] skins;
        public Dress[] hats;
        public int skinCurrentIndex;
        /// <summary>
        /// Indices into skins and hats. The hat controller writes hatCurrentIndex only when the
        /// shown hat is bought.
        /// </summary>
        public int hatCurrentIndex;
    }

    [System.Serializable]
    public abstract class CustomizationItem
    {
        public bool bought;
        public int price;        
    }

    [System.Serializable]
    public class Skin : CustomizationItem
    {
        /// <summary>
        /// Separate purchase flag for a skin, on top of bought.
        /// </summary>
        public bool babyBought;
        public Texture2D playerSkin;
        public Sprite skinSprite;
    }

    [System.Serializable]
    public class Dress : CustomizationItem
    {        
        public string dressName;
        public GameObject obj;
        public Material material;        
    }
}

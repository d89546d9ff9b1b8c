/*
 * Copies the player's customization state between the live CustomizationData on the GameData
 * singleton and private fields that the save file stores. That state is the first-launch and
 * tutorial flags, the bought flags for skins, hats and baby skins, and the equipped skin and hat
 * indexes. Save pulls live values into the fields, Load pushes stored fields back, and LoadDefault
 * builds fresh arrays with only the first item owned and pushes those. Every load loop walks the
 * live skins or hats array, so stored arrays must have at least that many entries.
 */
namespace VallaTra.Data
{
    using VallaTra.Menu.Customization;
    using System;

    /// <summary>
    /// The attribute lets BinaryFormatter write the private fields; the Data property is not a
    /// field, so it is never stored.
    /// </summary>
    [Serializable]
    public class CustomizationSaveData : ISavable
    {
        private bool firstLaunch;
        private bool showTutorial;

        private bool[] boughtSkins;
        private bool[] boughtHats;
        private bool[] babyBoughtSkins;

        private int skinCurrentIndex;
        private int hatCurrentIndex;

        /// <summary>
        /// Resolved through the singleton on every access, so this object holds no reference to
        /// live data between calls.
        /// </summary>
        public VallaTra.Menu.Customization.CustomizationData Data => VallaTra.Utils.Singleton<GameData>.Instance.customiztionData;

        public void Load()
        {
            Data.firstLaunch = firstLaunch;
            Data.showTutorial = showTutorial;
            // Baby flags live on the same skin items as the normal bought flags, just in a
            // separate field.
            LoadBabySkins(ref babyBoughtSkins, Data.skins);
            LoadArray(ref boughtSkins, Data.skins);
            LoadArray(ref boughtHats, Data.hats);
            LoadCustomizationIndexes(skinCurrentIndex, hatCurrentIndex);
        }

        public void LoadDefault()
        {
            Data.firstLaunch = true;
            Data.showTutorial = true;

            firstLaunch = true;
            showTutorial = true;
            // With 4 skins this gives {true, false, false, false}: only skin 0 starts owned, and
            // the same holds for baby skins and hats.
            boughtSkins = new bool[Data.skins.Length];
            boughtSkins[0] = true;
            babyBoughtSkins = new bool[Data.skins.Length];
            babyBoughtSkins[0] = true;
            LoadArray(ref boughtSkins, Data.skins);
            LoadBabySkins(ref babyBoughtSkins, Data.skins);

            boughtHats = new bool[Data.hats.Length];
            boughtHats[0] = true;
            LoadArray(ref boughtHats, Data.hats);

            // Index 0 is equipped because it is the one item marked owned above.
            LoadCustomizationIndexes(0, 0);
        }

        public void Save()
        {
            firstLaunch = Data.firstLaunch;
            showTutorial = Data.showTutorial;
            SaveArray(ref boughtSkins, Data.skins);
            SaveArray(ref boughtHats, Data.hats);
            SaveBabySkins(ref babyBoughtSkins, Data.skins);
            SaveCustomizationIndexes(Data.skinCurrentIndex, Data.hatCurrentIndex);
        }

        private void SaveCustomizationIndexes(int skin, int hat)
        {
            skinCurrentIndex = skin;
            hatCurrentIndex = hat;
        }

        /// <summary>
        /// The field is replaced with a new array sized to the current items, which is why it is
        /// passed by ref; a changed item count is written at the next save.
        /// </summary>
        private void SaveArray(ref bool[] saveArray, CustomizationItem[] arrayToBeSaved)
        {
            saveArray = new bool[arrayToBeSaved.Length];

            for (int i = 0; i < arrayToBeSaved.Length; i++)
            {
                saveArray[i] = arrayToBeSaved[i].bought;
            }
        }

        private void SaveBabySkins(ref bool[] saveArray, Skin[] arrayToBeSaved)
        {
            saveArray = new bool[arrayToBeSaved.Length];

            for (int i = 0; i < arrayToBeSaved.Length; i++)
            {
                saveArray[i] = arrayToBeSaved[i].babyBought;
            }
        }

        private void LoadCustomizationIndexes(int skinCurrentIndex, int hat)
        {
            Data.skinCurrentIndex = skinCurrentIndex;
            Data.hatCurrentIndex = hat;
        }

        /// <summary>
        /// Entry i of the stored array goes to item i, so order must match the live array; stored
        /// entries beyond the live length are ignored.
        /// </summary>
        private void LoadArray(ref bool[] loadedArray, CustomizationItem[] arrayToLoadInfoInto)
        {
            for (int i = 0; i < arrayToLoadInfoInto.Length; i++)
            {
                arrayToLoadInfoInto[i].bought = loadedArray[i];
            }
        }

        private void LoadBabySkins(ref bool[] loadedArray, Skin[] arrayToLoadInfoInto)
        {
            for (int i = 0; i < arrayToLoadInfoInto.Length; i++)
            {
                arrayToLoadInfoInto[i].babyBought = loadedArray[i];
            }
        }
    }
}

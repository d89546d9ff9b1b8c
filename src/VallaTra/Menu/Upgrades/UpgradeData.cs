/*
 * Holds the configured upgrades as a ScriptableObject asset: an array of UpgradeInfo entries, each
 * with a sprite, a level cap, a current level, a start price and name and description keys.
 * Callers reach entries by index, by enumeration in array order, or by name, and each entry
 * derives its price from its current level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Menu.Upgrades
{
    [CreateAssetMenu(fileName = "Upgrade Data", menuName = "Data/Upgrade Data", order = 1)]
    public class UpgradeData : ScriptableObject, IEnumerable<UpgradeData.UpgradeInfo>
    {
        [Serializable]
        public class UpgradeInfo
        {
            [SerializeField]
            private Sprite elementSprite;
            [SerializeField]
            private int maxUpgradeLevel;
            [SerializeField]
            private int currentUpgradeLevel;
            [SerializeField]
            private int startPrice;
            [SerializeField]
            private string name;
            [SerializeField]
            private string description;

            public Sprite Sprite { get => elementSprite; }
            public int MaxUpgradeLevel { get => maxUpgradeLevel; }
            public int CurrentUpgradeLevel { get => currentUpgradeLevel; set => currentUpgradeLevel = value; }
            /// <summary>
            /// Price is start + start * level + ceil(0.6 * start * level²). With a start price of
            /// 7, level 0 costs 7, level 1 costs 7 + 7 + 5 = 19, and level 2 costs 7 + 14 + 17 =
            /// 38.
            /// </summary>
            public int Price { get => startPrice + (startPrice * currentUpgradeLevel) + Mathf.CeilToInt(0.6f* startPrice* currentUpgradeLevel* currentUpgradeLevel); }
            public string Description { get => description; }

            public string Name { get => name;}

        }

        [SerializeField]
        private UpgradeInfo[] elements;

        public UpgradeInfo this[int index]
        {
            get
            {
                return elements[index]; 
            }
            set
            {
                elements[index] = value;
            }
        }

        public UpgradeInfo MyProperty
        {
            get;
            set;

        }

        public int Count => elements.Length;


        public IEnumerator<UpgradeInfo> GetEnumerator()
        {
            foreach (var elem in elements)
            {
                yield return elem;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return elements.GetEnumerator();
        }

        public UpgradeInfo GetUpgradeByName(string name)
        {
            // This is a linear search with an exact, case-sensitive match. The first match wins,
            // and an unknown name returns null.
            return elements.FirstOrDefault(i => i.Name == name);
        }
    }
}

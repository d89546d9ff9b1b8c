using UnityEngine;

namespace VallaTra.Data.Levels
{
    /// <summary>
    /// Every level the quest givers can offer.
    /// </summary>
    [CreateAssetMenu(fileName = "Level Data", menuName = "Data/Level Data", order = 5)]
    public class LevelData : ScriptableObject
    {
        public Level[] levels;
    }
}

/*
 * Persistence contract: save state, load it, or restore default values.
 */
namespace VallaTra.Data
{
    interface ISavable
    {
        void Save();
        void Load();
        void LoadDefault();
    }
}

/*
 * Persists game progress in one binary file under Application.persistentDataPath; Awake loads it
 * and application quit saves it. Save has each ISavable in a fixed list copy live data into
 * itself, then serializes the whole list. Load deserializes that list through a binder that limits
 * which types can be created, then has each item push its fields back. When the file is absent or
 * deserialization throws SerializationException, defaults are pushed instead. ClearData deletes
 * the file and PlayerPrefs.
 */
namespace VallaTra.Data
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using UnityEngine;
    using VallaTra.Data.Levels;
    using VallaTra.Skills;

    public class SaveData : MonoBehaviour
    {
        /// <summary>
        /// Starts with a slash because it is appended straight onto persistentDataPath.
        /// </summary>
        private const string savePath = "/tiger.dat";

        private void Awake()
        {
            Load();
        }

        private void OnApplicationQuit()
        {
            Save();
        }

        public void ClearData()
        {
            File.Delete(Application.persistentDataPath + savePath);
            PlayerPrefs.DeleteAll();
            // Defaults are pushed into live data only while the game is running.
            if (Application.isPlaying)
                LoadDefault();
        }

        public void Save()
        {
            // Fresh instances each call; their Save fills them from live data, and the list as a
            // whole is what gets serialized.
            List<ISavable> data = GetISavableData();
            foreach (var item in data)
            {
                item.Save();
            }

            using (FileStream fs = File.Create(Application.persistentDataPath + savePath))
            {
                BinaryFormatter bf = new BinaryFormatter();
                Debug.Log("<b>File saved at: </b>" + Application.persistentDataPath + savePath);
                bf.Serialize(fs, data);
            }
        }

        public void Load()
        {
            if (File.Exists(Application.persistentDataPath + savePath))
            {
                Debug.Log("<b>Load File:</b> " + Application.persistentDataPath + savePath);
                using (FileStream fs = File.Open(Application.persistentDataPath + savePath, FileMode.Open))
                {
                    List<ISavable> list;
                    BinaryFormatter bf = new BinaryFormatter();
                    // A rejected type makes the binder throw SerializationException, which the
                    // catch below turns into a default load.
                    bf.Binder = new SaveTypesBinder();
                    try
                    {
                        list = (List<ISavable>)bf.Deserialize(fs);
                    }
                    catch (SerializationException e)
                    {
                        Debug.Log(e.Message);
                        LoadDefault();
                        return;
                    }
                    // Each item's Load writes its stored values into live game data in list order.
                    foreach (var item in list)
                    {
                        item.Load();
                    }
                }
            }
            else
            {
                LoadDefault();
            }
        }

        private void LoadDefault()
        {
            List<ISavable> data = GetISavableData();
            foreach (var item in data)
            {
                item.LoadDefault();
            }
        }

        /// <summary>
        /// The order here sets the order of Save, LoadDefault and, for a new file, of Load.
        /// </summary>
        private static List<ISavable> GetISavableData()
        {
            return new List<ISavable>
                {
                    new UpgradeSaveData(),
                    new CustomizationSaveData(),
                    new LevelSaveData(),
                    new MoneySaveData(),
                    new SkillSaveData(),
                };
        }

        // Only lets the save file bring back the game's own types, primitives and generic collections.
        private sealed class SaveTypesBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A type name that cannot be resolved gives null and is rejected like a disallowed
                // type.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type not allowed in save file: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, so bool[] passes because bool is
                // primitive.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                            return false;
                    }
                    // After every type argument passes, the open definition is checked, e.g.
                    // List<bool> becomes List<>.
                    type = type.GetGenericTypeDefinition();
                }
                if (type.Assembly == typeof(SaveData).Assembly)
                    return true;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                    return true;
                // Only generic collections from the core library's System.Collections.Generic pass
                // here; anything else outside this assembly is refused.
                return type.Namespace == "System.Collections.Generic" && type.Assembly == typeof(List<>).Assembly;
            }
        }
    }


}

// Stand-in for the Dialogue System for Unity (Pixel Crushers): the Save System components GameSaver and LevelManager.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace PixelCrushers.DialogueSystem
{
    /// <summary>Keeps save data in PlayerPrefs "savedgame"+slot.</summary>
    public class GameSaver : MonoBehaviour
    {
        public void SaveGame(int slot = 0)
        {
            PlayerPrefs.SetString("savedgame" + slot, PersistentDataManager.GetSaveData());
        }

        /// <summary>Loads the saved level through the LevelManager on this object or its children.</summary>
        public void LoadGame(int slot)
        {
            string saveData = PlayerPrefs.GetString("savedgame" + slot);
            if (string.IsNullOrEmpty(saveData)) { Debug.LogWarning("Dialogue System: no saved game in slot " + slot); return; }
            GetComponentInChildren<LevelManager>().LoadLevelFromSaveData(saveData);
        }
    }

    public class LevelManager : MonoBehaviour
    {
        // The scene load destroys this object, so the data to apply afterwards waits here.
        static string pendingSaveData;

        public void LoadLevel(string levelName)
        {
            SceneManager.LoadScene(levelName);
        }

        /// <summary>Restores the Lua tables, loads Variable "SavedLevelName", and applies the data again once the new scene has started.</summary>
        internal void LoadLevelFromSaveData(string saveData)
        {
            Lua.Run(saveData);
            pendingSaveData = saveData;
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneLoaded += OnSceneLoaded;
            LoadLevel(DialogueLua.GetVariable("SavedLevelName").AsString);
        }

        static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            new GameObject("Apply save data").AddComponent<SaveDataApplier>().saveData = pendingSaveData;
            pendingSaveData = null;
        }

        /// <summary>Applies the save data in its first Update, after the new scene's Start calls, then goes away.</summary>
        class SaveDataApplier : MonoBehaviour
        {
            internal string saveData;

            void Update()
            {
                PersistentDataManager.ApplySaveData(saveData);
                Destroy(gameObject);
            }
        }
    }
}

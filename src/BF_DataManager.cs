using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BF {
    /// <summary>
    /// Holds the player's progress, read on Awake from PlayerData.json under persistentDataPath.
    /// </summary>
    public class BF_DataManager : Singleton<BF_DataManager> {
        public PlayerData playerData;

        private string DataPath {
            get { return Path.Combine(Application.persistentDataPath, "PlayerData.json"); }
        }

        private void Awake() {
            playerData = File.Exists(DataPath) ? JsonConvert.DeserializeObject<PlayerData>(File.ReadAllText(DataPath)) : new PlayerData();
        }

        public void SavePlayerLocalData() {
            File.WriteAllText(DataPath, JsonConvert.SerializeObject(playerData));
        }
    }
}

using UnityEngine;

namespace LANRIDOR {
    /// <summary>
    /// Game settings asset read by GameManager: cloud sheet id, game mode, start money, music and licenses.
    /// </summary>
    public class GameManagerSettings : ScriptableObject {
        public string cloudId;
        public bool isAngryAnimal;
        public int amazonStartMoney;
        public AudioClip inGameMusic;
        public AudioClip inMenuMusic;
        public string licensesText;
    }
}

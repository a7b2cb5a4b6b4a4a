/*
 * Shows one level-select button as locked or open and starts its level. SetStars(-1) locks it:
 * stars, number and clicks are hidden or disabled, and the needInfo or buyLevel marker may appear
 * depending on this level's flags. Any other n opens it with n of three stars lit. LoadLevel
 * stores levelNumber under "levelCurrent", which GameManager.Win uses for the star record, resets
 * time and loads the "Game" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Assertions;
namespace LANRIDOR {
    /// <summary>
    /// Класс, который определяет кнопку, открывающую следующий уровень
    /// </summary>
    public class LevelButton : MonoBehaviour {

        public int levelNumber; //уровень
        public Text textLevelNumber;

        public Sprite spriteButtonOpened;
        public Sprite spriteButtonLocked;

        public Image locker;
        public GameObject needInfo;
        public GameObject buyLevel;

        public GameObject starsBack;
        public GameObject[] starsOpened;
        public GameObject[] starsLocked;

        /// <summary>
        /// Both arrays are indexed by levelNumber - 1, so level 1 reads slot 0, and every level
        /// number in use needs a slot.
        /// </summary>
        public bool[] needInfoFlags;
        public bool[] buyLevelFlags;

        public void LoadLevel() {
            // Time.timeScale survives scene loads, so a paused menu would otherwise start the
            // level frozen.
            Time.timeScale = 1f;
            PlayerPrefs.SetInt("levelCurrent", levelNumber);
            Debug.Log("<color=yellow><b><i>Уровень " + levelNumber + " загружен</i></b></color>");
            Application.LoadLevel("Game");
        }

        public void SetStars(int n) {

            if (n == -1) {
                starsBack.SetActive(false);
                needInfo.SetActive(false);
                buyLevel.SetActive(false);
                if (needInfoFlags[levelNumber - 1]) {
                    needInfo.SetActive(true);
                }

                if (buyLevelFlags[levelNumber - 1]) {
                    buyLevel.SetActive(true);
                }

                GetComponent<Image>().sprite = spriteButtonLocked;
                for (int i = 0; i < 3; i++) {
                    starsOpened[i].SetActive(false);
                    starsLocked[i].SetActive(false);
                }

                GetComponent<Button>().enabled = false;
                textLevelNumber.text = string.Empty;
            } else {
                // The locker image is only hidden here; the locked branch never turns it back on.
                locker.GetComponent<Image>().enabled = false;
                needInfo.SetActive(false);
                buyLevel.SetActive(false);
                GetComponent<Image>().sprite = spriteButtonOpened;
                // For n = 2: locked slots 0 and 1 are hidden, opened slots 0 and 1 shown and
                // opened slot 2 hidden; locked slot 2 is left as it was.
                for (int i = 0; i <= n - 1; i++) {
                    starsLocked[i].SetActive(false);
                }

                for (int i = 0; i < n; i++) {
                    starsOpened[i].SetActive(true);
                }

                for (int i = n; i < 3; i++) {
                    starsOpened[i].SetActive(false);
                }

                textLevelNumber.text = levelNumber.ToString();
            }
        }
    }
}

/*
 * Shows a loading screen and loads a scene asynchronously, updating the progress bar's fill each
 * frame until the load reports done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace VallaTra.Data.Levels {
    public class SceneLoader : MonoBehaviour {
        [SerializeField]
        [Header("Loading refs")]
        private GameObject loading;
        [SerializeField]
        private Image loadingProgress;

        [SerializeField]
        private Image image;

        AsyncOperation asyncLevelLoad;

        public void Load(string sceneName) {
            loading.SetActive(true);
            asyncLevelLoad = SceneManager.LoadSceneAsync(sceneName);
            StartCoroutine(LoadingProcess(asyncLevelLoad));
        }

        IEnumerator LoadingProcess(AsyncOperation asyncLevelLoad) {
            while (!asyncLevelLoad.isDone) {
                // AsyncOperation.progress lies in the 0 to 1 range, so it maps straight onto
                // Image.fillAmount.
                loadingProgress.fillAmount = asyncLevelLoad.progress;
                yield return null;
            }
        }
    }
}

/*
 * Quest UI: the proposal window with the giver's rendered portrait, the running mission text, and
 * the hand-off to the lose window and win menu. QuestController calls in with the current quest.
 * Accepting routes back to QuestController.StartQuest, while Lose and LoseMessage end the quest by
 * calling FinishQuest. A proposal pauses game time, and either button resumes it.
 */
using Vallatra.Ad;
using VallaTra.Game;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace VallaTra.Data.Levels {
    public class QuestGUIController : MonoBehaviour {
        [SerializeField]
        private Text missionText;
        [SerializeField]
        private GameTimeController timeController;
        [Header("Propose quest")]
        [SerializeField]
        private GameObject questProposalWindow;
        [SerializeField]
        private Text questText;
        [SerializeField]
        private Button acceptButton;
        [SerializeField]
        private Button cancelButton;
        [SerializeField]
        private RawImage giverAvatar;
        private Texture2D giverTexture;

        [Header("Lose window")]
        [SerializeField]
        private QuestLoseGUIController loseGUIController;
        [SerializeField]
        [Space]
        private GameStateFinish winMenu;

        // Start is called before the first frame update
        void Start() {
            // Mission text stays hidden until a quest is accepted.
            missionText.enabled = false;
        }

        public void ProposeToCompleteQuest(QuestController questController, Level quest, Camera avatarCamera) {
            timeController.Pause();
            questProposalWindow.SetActive(true);
            questText.text = Singleton<LocalizationService>.Instance.GetTextByKey(quest.description);
            if (giverTexture != null)
            {
                // The picture of the last proposal is freed before a new one replaces it.
                Destroy(giverTexture);
            }
            giverAvatar.texture = giverTexture = SetupAvatar(avatarCamera);
            // Listeners are cleared on each proposal so only the closure for this quest and
            // controller runs; without this, earlier proposals would start their quests too.
            acceptButton.onClick.RemoveAllListeners();
            acceptButton.onClick.AddListener(() => {
                StartQuest(questController, quest);
                questProposalWindow.SetActive(false);
                timeController.Resume();
            });
            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() => {
                questProposalWindow.SetActive(false);
                timeController.Resume();
            });
        }

        internal void LoseMessage(QuestController questController, Level currentQuest) {
            loseGUIController.Show(currentQuest.GetLoseMessage());
            missionText.enabled = false;
            questController.FinishQuest();
        }

        /// <summary>
        /// Renders one frame from the giver's camera into a temporary 256x256 RenderTexture with a
        /// 24-bit depth buffer and copies it into a new Texture2D. ReadPixels reads from
        /// RenderTexture.active, so that is set after Render and before the read. The camera is
        /// enabled only for the capture, and the caller keeps and later destroys the returned
        /// texture.
        /// </summary>
        private Texture2D SetupAvatar(Camera camera) {
            int width = 256;
            int height = 256;
            camera.enabled = true;
            RenderTexture renderTexture = new RenderTexture(width, height, 24);
            camera.targetTexture = renderTexture;
            Texture2D texture2D = new Texture2D(width, height, TextureFormat.ARGB32, false);
            camera.Render();
            RenderTexture.active = renderTexture;
            texture2D.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);
            camera.enabled = false;
            // Apply uploads the read pixels so the RawImage can show them.
            texture2D.Apply();
            return texture2D;
        }

        internal void Lose(QuestController questController, Level currentQuest) {
            missionText.enabled = false;
            questController.FinishQuest();
        }

        internal void Win(QuestController questController, Level currentQuest) {
            missionText.enabled = false;
            // Unlike the lose paths, FinishQuest is not called here; the win menu receives the
            // controller and the quest instead.
            winMenu.Win(questController, currentQuest);
        }

        private void StartQuest(QuestController questController, Level quest) {
            questController.StartQuest(quest);
            missionText.enabled = true;
        }

        internal void RefreshQuestInfo(Level currentQuest) {
            missionText.text = currentQuest.GetLevelInfo();
        }
    }
}

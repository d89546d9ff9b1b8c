/*
 * Applies the equipped skin texture to the player's material and renders a square avatar picture
 * of the player into a RawImage. SetCustomization runs at Start and whenever the skin menu closes.
 * It sets the texture, then one frame later renders the avatar camera into a temporary
 * RenderTexture, copies that into a new Texture2D for the RawImage, and releases the temporary
 * target.
 */
namespace VallaTra.Menu.Customization
{
    using VallaTra.Data;
    using VallaTra.Utils;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    public class PlayerCustomization : MonoBehaviour
    {
        [SerializeField] private RawImage avatar;
        [SerializeField] private Camera cameraAvatar;
        [SerializeField] private SkinnedMeshRenderer playerSkinnedMeshRenderer;
        private CustomizationData data;

        [HideInInspector] public Texture2D playerTexture;

        private void Awake()
        {
            // Fetched in Awake so SetCustomization works even when called before this object's
            // Start.
            data = Singleton<GameData>.Instance.customiztionData;
        }

        private void Start()
        {
            SetCustomization();
        }

        public void SetCustomization()
        {
            ApplySkin(data.skins, data.skinCurrentIndex, playerSkinnedMeshRenderer.material);
            StartCoroutine(SetupAvatar(cameraAvatar));
        }

        private IEnumerator SetupAvatar(Camera camera)
        {
            yield return null;
            int width = 170;
            int height = width;
            camera.enabled = true;
            // 170 by 170 pixels with a 24-bit depth buffer.
            RenderTexture rt = new RenderTexture(width, height, 24);
            camera.targetTexture = rt;

            if (playerTexture != null)
            {
                // The picture of the last rebuild is freed before a new one replaces it.
                Destroy(playerTexture);
            }
            playerTexture = new Texture2D(width, height, TextureFormat.ARGB32, false);
            camera.Render();
            // ReadPixels copies from the active RenderTexture, so rt must be active first; it is
            // reset to null right after.
            RenderTexture.active = rt;

            playerTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            camera.targetTexture = null;
            RenderTexture.active = null; 
            Destroy(rt);
            camera.enabled = false;
            // Apply uploads the read pixels so the RawImage shows them.
            playerTexture.Apply();
            avatar.texture = playerTexture;
        }

        private void ApplySkin(Skin[] skins, int skinCurrentIndex, Material playerSkinMaterial)
        {
            playerSkinMaterial.SetTexture("_MainTex", skins[skinCurrentIndex].playerSkin);
        }

    }
}

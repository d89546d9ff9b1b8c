/*
 * In Start, gives the serialized per-layer distances to the camera's layerCullDistances, where
 * Unity reads one value per layer and treats 0 as the far clip plane.
 */
using UnityEngine;

namespace VallaTra.Utils
{
    public class CameraCullDistances : MonoBehaviour
    {
        [SerializeField]
        private float[] distances;

        private void Start()
        {
            GetComponent<Camera>().layerCullDistances = distances;
        }
    }
}

/*
 * Scales a bar's pivot along X to the parent animal's health fraction each time HealthChanged
 * fires. The bar turns toward the main camera only while some camera can see it. It must be a
 * direct child of an object with an AnimalBotBase, which Start finds once.
 */
using UnityEngine;

namespace VallaTra.Game
{
    public class HealthBar : MonoBehaviour
    {
        [SerializeField]
        private Transform pivotTransform;                            

        private AnimalBotBase animal;
        private bool lookOnCamera;
        private Transform mainCameraTr;

        private void Start()
        {
            animal = transform.parent.gameObject.GetComponent<AnimalBotBase>();
            // The bar isn't sized here, so it keeps its prefab scale until the first health
            // change.
            animal.HealthChanged += Animal_HealthChanged;
            mainCameraTr = Camera.main.transform;
        }    

        void Animal_HealthChanged()
        {
            // Clamp01 keeps the scale between 0 and 1 even when current health is above the
            // maximum or below zero.
            pivotTransform.localScale = new Vector3(Mathf.Clamp01(animal.CurrHealth / animal.MaxHealth), 1, 1);
        }

        private void OnDestroy()
        {
            animal.HealthChanged -= Animal_HealthChanged;
        }

        private void Update()
        {
            if (lookOnCamera)
            {
                transform.LookAt(mainCameraTr);
            }
        }

        /// <summary>
        /// Visibility callbacks switch the per-frame LookAt on and off, so hidden bars skip the
        /// rotation work.
        /// </summary>
        private void OnBecameVisible()
        {
            lookOnCamera = true;
        }

        private void OnBecameInvisible()
        {
            lookOnCamera = false;
        }
    }
}

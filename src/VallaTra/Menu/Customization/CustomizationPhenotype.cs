/*
 * Empty component with no fields or behaviour.
 */
using VallaTra.Data;
using VallaTra.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace VallaTra.Menu.Customization
{
    public class CustomizationPhenotype : MonoBehaviour
    {

    }
}

/*
 * Declares an empty MonoBehaviour; attaching it adds no behaviour.
 */
namespace VallaTra.Menu.Customization
{
    using VallaTra.Data;
    using VallaTra.Game;
    using VallaTra.Utils;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;


    public class CustomizationSpotsController : MonoBehaviour
    {
    }

}

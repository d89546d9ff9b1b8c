/*
 * Something an arrow can point at: a transform, an active flag and a draw distance.
 */
using UnityEngine;

namespace VallaTra.Data.Levels
{
    interface IArrowTarget
    {
        Transform GetTransform();
        bool IsActive { set; get; }
        float DistDrawArrow { get; }
    }
}

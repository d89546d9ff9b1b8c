using UnityEngine;

namespace VallaTra.Game
{
    //Все объекты которые могут получить урон
    public interface IDamagable
    {
        //Получить дамаге
        void GetHit(IDamagable damager, float damage);
        /// <summary>
        /// Returns a Transform, not a Vector3, despite the name.
        /// </summary>
        Transform Position { get; }
        bool IsDead { get; }
    }
}

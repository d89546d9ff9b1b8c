/*
 * Input state an object exposes: movement axes plus fly, jump and attack flags.
 */
namespace VallaTra.Game
{
    //Управляемость объектов
    interface IControlable
    {
        float Horizontal { get; set; }
        float Vertical { get; set; }
        bool Fly { get; set; }
        bool Jump { get; set; }
        bool Attack { get; set; }
    }
}

/*
 * Defines the three extra-scene modes, numbered 0 to 2 in declaration order.
 */
namespace ExtraScene
{
    public enum ExtraMode
    {
        ALL,
        H,
        ETC,
    }
}

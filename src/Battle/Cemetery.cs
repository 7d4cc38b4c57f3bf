/*
 * Card group that adds no behavior to the shared base list.
 */
using Battle;

namespace Battle
{
    public class Cemetery : CardGroupBase
    {
    }
}

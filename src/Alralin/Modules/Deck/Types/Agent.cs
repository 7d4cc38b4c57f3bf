/*
 * Members take values counting up from 0 in declaration order, so D5 is 0, SS1 is 29, JK is 34 and
 * Num is 35, which equals the number of members declared before it.
 */
namespace Alralin.Modules.Deck.Types
{
    public enum Agent
    {
        D5,
        D4,
        D3,
        D2,
        D1,
        C5,
        C4,
        C3,
        C2,
        C1,
        B5,
        B4,
        B3,
        B2,
        B1,
        A5,
        A4,
        A3,
        A2,
        A1,
        S5,
        S4,
        S3,
        S2,
        S1,
        SS5,
        SS4,
        SS3,
        SS2,
        SS1,
        J,
        Q,
        K,
        ACE,
        JK,
        Num
    }
}

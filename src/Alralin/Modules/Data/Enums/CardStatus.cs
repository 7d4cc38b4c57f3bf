/*
 * Three card statuses, New, Get and Normal, with explicit values 0 to 2.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum CardStatus
    {
        New = 0,
        Get = 1,
        Normal = 2,
    }
}

/*
 * The phases of a sushi day, in their order: customers come in the regular phase; at closing they
 * leave and nobody new comes.
 */
namespace Sushi
{
    public enum SushiDayPhase
    {
        Regular,
        Closing
    }
}

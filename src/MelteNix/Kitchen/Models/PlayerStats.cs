/*
 * The player's statistics, such as the distance walked.
 */
namespace MelteNix.Kitchen.Models
{
    public class PlayerStats : WIUtils.Singleton<PlayerStats>
    {
        public float Distance { get; private set; }

        public void ChangeDistance(float delta)
        {
            Distance += delta;
        }
    }
}

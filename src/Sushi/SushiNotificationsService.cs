/*
 * The "new" badges shown in the sushi UI, one per badge type and id.
 */
using System.Collections.Generic;

namespace Sushi
{
    public class SushiNotificationsService
    {
        private readonly HashSet<(BadgeType, int)> badges = new HashSet<(BadgeType, int)>();

        public void AddBadge(BadgeType type, int id) => badges.Add((type, id));

        public bool HasBadge(BadgeType type, int id) => badges.Contains((type, id));

        public void RemoveBadge(BadgeType type, int id) => badges.Remove((type, id));
    }
}

/*
 * Knows the work stands of the scene by id. A stand without an id set in the scene gets the next
 * free one when it registers, so a scene built in the same order gives the same ids.
 */
using System.Collections.Generic;
using System.Linq;
using WIUtils;

public class StandsService : KitchenService, IStandsService
{
    private readonly List<WorkStand> stands = new List<WorkStand>();

    public void RegisterStand(WorkStand stand)
    {
        if (stand.Id == 0)
            stand.Id = stands.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1;
        stands.Add(stand);
    }

    public void UnregisterStand(WorkStand stand)
    {
        stands.Remove(stand);
    }

    /// <summary>
    /// Null when no live stand has the id.
    /// </summary>
    public WorkStand GetWorkStand(int id) => stands.FirstOrDefault(x => x != null && x.Id == id);
}

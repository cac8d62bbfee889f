/*
 * Saves a work stand by its id; subclasses add the stand's state and restore it after load.
 */
namespace WIUtils
{
    public class WorkStandSave : ISavePack
    {
        public int id;

        public virtual WorkStandSave Set(WorkStand stand)
        {
            id = stand.Id;
            return this;
        }

        public virtual void AfterLoad()
        {
        }
    }
}

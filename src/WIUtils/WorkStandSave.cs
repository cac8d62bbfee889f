/*
 * Saves a work stand by its id; subclasses add the stand's state and restore it after load.
 */
using System.Collections.Generic;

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

        public void BeforeSave()
        {
        }

        public bool BinaryData(out int id, out byte[] data)
        {
            id = int.MinValue;
            data = null;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {
        }
    }
}

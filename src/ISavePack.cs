/*
 * A serializable save record. BinaryData hands over an optional binary payload under an id, and
 * DeserializeBinary receives every payload of the save before AfterLoad re-applies the state. A
 * pack with nothing to do before saving and no binary payload needs only AfterLoad.
 */
using System.Collections.Generic;

public interface ISavePack
{
    void AfterLoad();

    void BeforeSave()
    {
    }

    bool BinaryData(out int id, out byte[] data)
    {
        id = int.MinValue;
        data = null;
        return false;
    }

    void DeserializeBinary(Dictionary<int, byte[]> data)
    {
    }
}

/*
 * An object that writes a save pack; the save system saves and loads packs by ascending
 * SavePriority.
 */
public interface ISaveable
{
    bool SaveInDefaultSave { get; }

    int SavePriority { get; }

    ISavePack SaveYourself();
}

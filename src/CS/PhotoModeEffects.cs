/*
 * Photo-mode effects; while photo mode is on, hover and raycasts stop and the pause menu stays
 * shut.
 */
namespace CS
{
    public class PhotoModeEffects : LanleTix.Singleton<PhotoModeEffects>
    {
        public bool PhotoModeEnabled;
    }
}

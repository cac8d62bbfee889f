/*
 * The kitchen's GUI: the throw charge bar and the pause menu.
 */
namespace CS.GUI
{
    public class GUIKitchen : LanleTix.Singleton<GUIKitchen>
    {
        public ProgressBar throwProgressBar;
        public GUIGenericWindow pauseMenu;
    }
}

/*
 * Runs the dependency registrations for every layer in a fixed order: the shared base, the MIVELIA
 * portable layer, the base Android layer, the MIVELIA Android layer and the MIVELIA Forms layer.
 */
using Employment.Mobile.MIVELIA.Portable;
using Employment.Mobile.MIVELIA.XForms;
using Employment.Mobile.Base.AndroidUI;
using Employment.Mobile.Base.Portable;

namespace Employment.Mobile.MIVELIA.AndroidUI
{
    public class IOCManager
    {
        public static void RegisterClasses()
        {
            // Registers the shared base classes first, so each layer below is added after them.
            IOCManagerBase.RegisterClasses();

            // MIVELIA Portable
            Portable.IOCManagerPortable.RegisterClasses();
            // Base AndroidUI
            IOCManagerPlatform.RegisterClasses();
            // MIVELIA AndroidUI
            IOCManagerAndroid.RegisterClasses();
            // MIVELIA XForms
            IOCManagerForms.RegisterClasses();
        }
    }
}

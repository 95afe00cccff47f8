using Employment.Mobile.SystemPortable.IoC;
using System.Collections.Generic;

namespace Employment.Mobile.Base.Portable.IoC
{
    /// <summary>
    /// Static entry point over the container, so callers that cannot take constructor injection can
    /// still get services.
    /// </summary>
    public static class ServiceFactory
    {
        /// <summary>
        /// Returns whatever IOCC.GetInstance yields for the requested service type.
        /// </summary>
        public static I Resolve<I>() where I : class
        {
            return IOCC.GetInstance<I>();
        }

        /// <summary>
        /// Gets all instances of <typeparamref name="T"/> using collection resolution in the DI container.
        /// </summary>
        /// <typeparam name="T">Type of instances to get</typeparam>
        /// <returns>List of instances</returns>
        public static List<object> ResolveAll<T>() where T : class
        {
            return IOCC.GetAllIntances<T>();
        }
    }
}

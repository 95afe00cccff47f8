/*
 * Lazily creates one shared SimpleInjector container and wraps registration and lookup on it. The
 * container allows registrations to be overridden, resolves unregistered concrete types, and skips
 * auto-verification. The Register methods log and swallow any exception, so a failed registration
 * shows only in the log and surfaces later when the type is resolved; GetInstance lets its
 * exceptions through.
 */
using System;
using System.Collections.Generic;

using SimpleInjector;

using Serilog;

namespace Employment.Mobile.SystemPortable.IoC
{
	public static class IOCC
	{
		static readonly object padlock = new object();
		static Container _current = null;

		public static Container Current
		{
			get
			{
				// Double-checked lock: the outer check avoids locking once the container exists,
				// and the inner check stops two threads that both saw null from each creating a
				// container.
				if (_current == null)
				{
					lock (padlock)
					{
						if (_current == null)
						{
							_current = new Container();
							_current.Options.EnableAutoVerification = false;
							_current.Options.ResolveUnregisteredConcreteTypes = true;
							_current.Options.AllowOverridingRegistrations = true;
						}
					}
				}
				return _current;
			}
		}

		public static List<object> GetAllIntances<TService>() where TService : class
		{
			var all = new List<object>();
			// Resolves every registration just to test its type, so transient registrations build
			// new objects and singletons are created on the first call. SimpleInjector locks the
			// container after its first resolve, and later Register calls then throw, which these
			// wrappers only log.
			foreach (InstanceProducer p in Current.GetCurrentRegistrations())
			{
				var i = p.GetInstance();

				if (i is TService)
					all.Add(i);
			}

			return all;
		}

		public static TService GetInstance<TService>() where TService : class
		{
			return Current.GetInstance<TService>();
		}

        public static void Register<TService, TImplementation>() where TService : class where TImplementation : class, TService
		{
			try
			{
				Current.Register<TService, TImplementation>();
				Log.Verbose("IOCC.Register: TService:" + typeof(TService).Name + ", TImplementation:" + typeof(TImplementation).Name);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "IOCC.Register<TService, TImplementation>()");
			}
		}

        public static void Register<TImplementation>() where TImplementation : class
		{
			try
			{
				Current.Register<TImplementation>();
				Log.Verbose("IOCC.Register: TImplementation:" + typeof(TImplementation).Name);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "IOCC.Register<TImplementation>()");
			}
		}

        public static void RegisterSingleton<TService, TImplementation>() where TService : class where TImplementation : class, TService
		{
			try
			{
				Current.RegisterSingleton<TService, TImplementation>();
				Log.Verbose("IOCC.RegisterSingleton: TService:" + typeof(TService).Name + ", TImplementation:" + typeof(TImplementation).Name);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "IOCC.RegisterSingleton<TService, TImplementation>()");
			}
		}

        public static void RegisterSingleton<TImplementation>() where TImplementation : class
		{
			try
			{
				Current.RegisterSingleton<TImplementation>();
				Log.Verbose("IOCC.RegisterSingleton: TImplementation:" + typeof(TImplementation).Name);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "IOCC.RegisterSingleton<TImplementation>()");
			}
		}

        public static void RegisterSingleton<TImplementation>(TImplementation obj) where TImplementation : class
		{
			try
			{
				// Registers the given object itself, so every resolve of TImplementation returns
				// that same object.
				Current.RegisterInstance<TImplementation>(obj);
				Log.Verbose("IOCC.RegisterSingleton: TImplementation:" + typeof(TImplementation).Name);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "IOCC.RegisterSingleton<TImplementation>(TImplementation obj)");
			}
		}
	}
}

/*
 * Checks the app settings service against its database. Values set through it survive clearing the
 * settings cache, and deleted or missing keys fall back. Each test resolves the service after the
 * shared environment starts and the base database is seeded.
 */
using System.Linq;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models;
using Employment.Mobile.Base.Portable.Services.Interface;
using Xunit;

namespace Employment.Mobile.Tests.Base
{
    public class AppSettingsServiceTests
    {
        public AppSettingsServiceTests()
        {
            TestEnvironment.Start();
            new BaseSeedDb();
        }

        [Fact]
        public void ValuesAreKeptInTheDatabaseBeyondTheCache()
        {
            var settings = ServiceFactory.Resolve<IAppSettingsService>();
            settings.Set("settings-test-key", "stored");
            settings.Set("settings-test-number", 42);
            // All 256 byte values, reversed, check that a byte array round-trips unchanged.
            var allBytes = Enumerable.Range(0, 256).Select(b => (byte)b).Reverse().ToArray();
            settings.Set("settings-test-bytes", allBytes);

            // Clearing this classification makes the reads below miss the cache.
            ServiceFactory.Resolve<ICacheProvider>().ClearCache(CacheClassification.AppSettingsService);

            Assert.True(settings.Exists("settings-test-key"));
            Assert.Equal("stored", settings.Get("settings-test-key"));
            Assert.Equal(42, settings.Get<int>("settings-test-number"));
            Assert.Equal(allBytes, settings.Get<byte[]>("settings-test-bytes"));
        }

        [Fact]
        public void DeletedOrMissingKeysFallBack()
        {
            var settings = ServiceFactory.Resolve<IAppSettingsService>();
            settings.Set("settings-test-deleted", "x");
            settings.Delete("settings-test-deleted");

            Assert.False(settings.Exists("settings-test-deleted"));
            // A deleted key reads as an empty string; a missing key with a default returns that
            // default.
            Assert.Equal(string.Empty, settings.Get("settings-test-deleted"));
            Assert.Equal(7, settings.Get("settings-test-missing", 7));
        }
    }
}

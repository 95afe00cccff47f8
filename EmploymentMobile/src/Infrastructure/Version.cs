/*
 * Holds the four parts of a version number, set once by the constructor and read-only to other
 * code because each setter is private.
 */
namespace Employment.Mobile.Infrastructure
{
    public class Version
    {
        public Version(int major, int minor, int build, int revision)
        {
            this.Major = major;
            this.Minor = minor;
            this.Build = build;
            this.Revision = revision;
        }

        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Build { get; private set; }
        public int Revision { get; private set; }
    }
}

namespace Employment.Mobile.Base.Portable
{
    public interface IAppSettingsService
    {
        void ClearCache();
        string Get(string key);
        void Set(string key, string value);
        void Delete(string key);

        void Set<T>(string key, T value);
        T Get<T>(string key, T fallback);
        T Get<T>(string key);

        /// <summary>
        /// Don't use Set and Get for set values unless you want it to be encrypted
        /// </summary>
        T GetObject<T>(string key) where T : class;
        /// <summary>
        /// Object variants accept reference types only. Exists distinguishes a missing key from one
        /// holding a default value.
        /// </summary>
        void SetObject<T>(string key, T value) where T : class;
        bool Exists(string key);
    }
}

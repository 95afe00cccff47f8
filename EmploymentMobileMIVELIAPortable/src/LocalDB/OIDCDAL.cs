/*
 * Keeps the signed-in OIDC Token in the local cache as a single encrypted JSON record. Keys are
 * stored in app settings and created on first use. UpdateAndPreserveToken is a one-time migration,
 * gated by a settings flag, that rewrites a record from the AESGCM format into the AESThenHMAC
 * format used by GetToken and SaveToken. GetToken reads only the newer format, so an unmigrated
 * record can be recovered only through the migration path.
 */
using System;
using System.Linq;
using Employment.Mobile.MIVELIA.Portable.Models.OIDC;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.Encryption;
using Employment.Mobile.Base.Portable.Helpers;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.OIDC;
using Newtonsoft.Json;
using Serilog;

namespace Employment.Mobile.MIVELIA.Portable.LocalDB
{
    public class OIDCDAL : BaseLocalCache
    {
        /// <summary>
        /// Both key helpers read and write this same settings name, so whichever helper first
        /// creates a key there stores bytes that the other helper later reads back unchanged.
        /// </summary>
        private readonly string _tokenEncryptionKey = "OIDCKey";
        private readonly string _tokenEncryptionAuthKey = "OIDCAuthKey";

        IAppSettingsService _appSettingsService => ServiceFactory.Resolve<IAppSettingsService>();

        public void UpdateAndPreserveToken()
        {
            // The flag is set at the end whether or not a record existed or decryption succeeded,
            // so a failed migration is not retried on later runs.
            if (!_appSettingsService.Get<bool>("HasUpdatedEncryptionFromGCMToHMAC"))
            {
                if (HasRecords<EncryptedToken>())
                {
                    // Only the first stored record is considered; SaveToken keeps at most one,
                    // because it clears the table before inserting.
                    var storedToken = GetAll<EncryptedToken>()?.FirstOrDefault();
                    var encText = storedToken?.Token;
                    if (encText != null)
                    {
                        try
                        {
                            // Try to parse from old encryption method (AESGCM.SimpleDecrypt)
                            var oldJosnText = AESGCM.SimpleDecrypt(encText, GetGCMEncryptionKey(_tokenEncryptionKey));
                            if (!string.IsNullOrEmpty(oldJosnText))
                            {
                                var token = JsonConvert.DeserializeObject<Token>(oldJosnText);
                                if (token != null)
                                {
                                    Log.Verbose($"{nameof(OIDCDAL)}.{nameof(UpdateAndPreserveToken)}: Updating stored token from GCM to HMAC for {token.GivenName}");
                                    // SaveToken deletes the old GCM record before writing the
                                    // re-encrypted one, so on success the table holds only the new
                                    // format.
                                    SaveToken(token);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // On failure the old record is left untouched and the flag is still
                            // set below.
                            Log.Error(ex, $"{nameof(OIDCDAL)}.{nameof(UpdateAndPreserveToken)}: Exception parsing token using AESGCM before converting to AESThenHMAC");
                        }
                    }
                }
                _appSettingsService.Set<bool>("HasUpdatedEncryptionFromGCMToHMAC", true);
            }
        }

        /// <summary>
        /// Get the oidc token only
        /// </summary>
        /// <returns></returns>
        public Token GetToken()
        {
            // Returns null when the table is empty or the first record has no Token text;
            // otherwise the record is decrypted with both stored keys and deserialized from JSON.
            if (HasRecords<EncryptedToken>())
            {
                var encryptedToken = GetAll<EncryptedToken>()?.FirstOrDefault()?.Token;
                if (encryptedToken != null)
                {
                    var decText = AESThenHMAC.SimpleDecrypt(encryptedToken, GetEncryptionKey(_tokenEncryptionKey), GetEncryptionKey(_tokenEncryptionAuthKey));
                    return JsonConvert.DeserializeObject<Token>(decText);
                }
            }
            return null;
        }

        public bool SaveToken(Token token)
        {
            // The delete runs before the null check, so passing null clears any stored token and
            // returns false.
            DeleteToken();

            if (token != null)
            {
                var tokenText = AESThenHMAC.SimpleEncryptJSONObject(token, GetEncryptionKey(_tokenEncryptionKey), GetEncryptionKey(_tokenEncryptionAuthKey));
                return Save(new EncryptedToken { Token = tokenText });
            }
            return false;
        }

        public int DeleteToken()
        {
            // Returns the count reported by the base cache, which is the number of records
            // removed.
            return DeleteAll<EncryptedToken>();
        }

        private byte[] GetEncryptionKey(string settingKey)
        {
            // Get the key and make sure it was newly generated and not set to null
            var key = _appSettingsService.Get<byte[]>(settingKey);
            if (key == null)
            {
                // A missing key is generated and persisted immediately, so later calls and later
                // app runs reuse the same bytes.
                key = AESThenHMAC.NewKey();
                _appSettingsService.Set(settingKey, key);
            }

            return key;
        }

        private byte[] GetGCMEncryptionKey(string settingKey)
        {
            // Get the key and make sure it was newly generated and not set to null
            var key = _appSettingsService.Get<byte[]>(settingKey);
            if (key == null)
            {
                // This GCM variant differs only in the generator used when no key is stored.
                key = AESGCM.NewKey();
                _appSettingsService.Set(settingKey, key);
            }

            return key;
        }

    }
}

/*
 * Issues a PIN credential for this install as a signed JWT. RegisterPin generates a self-signed
 * RSA certificate, puts it in the current user's personal certificate store, copies its private
 * key into app settings and saves a random padding string. CreatePinToken later reloads the
 * certificate and padding to sign new tokens carrying a padded SHA-256 hash of the PIN, a
 * persistent install id and the certificate's public part. PinConfig keeps this shared state in
 * app settings, so RegisterPin must run before CreatePinToken(pin) returns anything but an empty
 * string, and RemovePin clears it.
 */
using System;
using System.Collections.Generic;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.SystemPortable.Models;
using Jose;
using Org.BouncyCastle.Asn1.Pkcs;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.X509;

namespace Employment.Mobile.Base.Portable
{
    public class Tokenator
    {
        private IAppSettingsService appSettingsService;
        /// <summary>
        /// Typed wrapper over three app-settings keys; values persist through the settings service
        /// rather than in memory.
        /// </summary>
        private class PinConfig
        {
            private IAppSettingsService appSettingsService;
            private static PinConfig instance;
            private string pid = "pid";
            private string padding = "padding";
            private string cert = "cert";

            private PinConfig()
            {
                this.appSettingsService = ServiceFactory.Resolve<IAppSettingsService>();
            }

            /// <summary>
            /// Created on first access and then reused for the rest of the process.
            /// </summary>
            public static PinConfig Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new PinConfig();
                    }
                    return instance;
                }
            }

            /// <summary>
            /// Generated once by GetPersistentInstallId and then reused for every certificate
            /// subject and token.
            /// </summary>
            public string PersistentInstallId
            {
                get
                {
                    return appSettingsService.Get(pid);
                }
                set
                {
                    appSettingsService.Set(pid, value);
                }
            }

            /// <summary>
            /// Random text appended to the PIN before hashing; whether it is present is what
            /// AlreadyHasPin tests.
            /// </summary>
            public string PinPadding
            {
                get
                {
                    return appSettingsService.Get(padding);
                }
                set
                {
                    appSettingsService.Set(padding, value);
                }
            }


            public string CertificateName
            {
                get
                {
                    return appSettingsService.Get(cert);
                }
                set
                {
                    appSettingsService.Set(cert, value);
                }
            }

        }

        public Tokenator()
        {
            appSettingsService = ServiceFactory.Resolve<IAppSettingsService>();
        }

        /// <summary>
        /// Each call makes a new key pair, subject and padding, so tokens from an earlier
        /// registration hash and sign differently. The name is saved before the certificate and the
        /// padding after it, and CreatePinToken(pin) needs both.
        /// </summary>
        public string RegisterPin(string pin)
        {
            // Key size in bits, used for both the generated key pair and the key container.
            int strength = 1024;
            var subjectName = GetSubjectName();
            PinConfig.Instance.CertificateName = subjectName;
            var certificate = GenerateSelfSignedCertificate(subjectName, subjectName, strength);

            SaveCertificateToCryptoStore(certificate);
            var padding = PinConfig.Instance.PinPadding = Guid.NewGuid().ToString();

            return CreatePinToken(pin, padding, certificate);
        }

        public bool AlreadyHasPin()
        {
            // Only the padding is checked; RegisterPin sets it and RemovePin clears it.
            if (string.IsNullOrEmpty(PinConfig.Instance.PinPadding)) return false;
            return true;
        }


        /// <summary>
        /// Clears the name and padding whether or not the certificate was found, and always returns
        /// true; afterwards AlreadyHasPin is false and CreatePinToken(pin) returns an empty string.
        /// </summary>
        public bool RemovePin()
        {
            var cert = PinConfig.Instance.CertificateName;
            var certificate = LoadCertificateFromCryptoStore(cert);
            if (certificate != null)
            {
                RemoveCertificateFromCryptoStore(certificate);
            }
            PinConfig.Instance.CertificateName = string.Empty;
            PinConfig.Instance.PinPadding = string.Empty;

            return true;
        }

        /// <summary>
        /// Removes the certificate from the crypto storage
        /// </summary>
        /// <param name="cert"></param>
        private void RemoveCertificateFromCryptoStore(X509Certificate2 cert)
        {
            var personalCertStore
                = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            personalCertStore.Open(OpenFlags.ReadWrite);
            personalCertStore.Remove(cert);
            personalCertStore.Close();
        }

        /// <summary>
        /// Saves the self signed certificate to the crypto store
        /// </summary>
        /// <param name="cert"></param>
        private void SaveCertificateToCryptoStore(X509Certificate2 cert)
        {
            var personalCertStore
                = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            personalCertStore.Open(OpenFlags.ReadWrite);
            personalCertStore.Add(cert);
            personalCertStore.Close();

            // now since the private key is not generateable from the cert, we need to store the private key with its cert in our app's settings;
            // the private key has extractable properties, and will enable us to recreate the cert, and in turn the private key, later
            var subject = cert.SubjectName.Name;

            // The key is stored under "pk:" plus the subject, e.g. "pk:CN=…".
            // LoadCertificateFromCryptoStore reads it back using the saved CertificateName, so the
            // two strings must match. Passing true includes the private parameters in the XML.
            appSettingsService.Set($"pk:{subject}", cert.PrivateKey.ToXmlString(true));
        }

        private X509Certificate2 LoadCertificateFromCryptoStore(string subjectName)
        {
            var personalCertStore
                = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            personalCertStore.Open(OpenFlags.ReadWrite);
            // validOnly is false, so a self-signed or expired certificate is still found; the
            // first match is used.
            var certCol = personalCertStore.Certificates
                    .Find(X509FindType.FindBySubjectDistinguishedName,
                          subjectName, false);

            if (certCol.Count == 0)
            {
                return null;
            }
            personalCertStore.Close();

            try
            {
                // Rebuilds the private key from the XML saved in app settings; any exception, for
                // example when no key XML was saved, makes the method return null.
                var asymmAlgo = AsymmetricAlgorithm.Create();
                asymmAlgo.FromXmlString(appSettingsService.Get($"pk:{subjectName}"));
                var rsaKey = asymmAlgo as RSACryptoServiceProvider;

                // Replaces the store's entry at index 0 with a copy that carries the private key,
                // which signing needs.
                var signingCert = RSACertificateExtensions.CopyWithPrivateKey(certCol[0], rsaKey);
                certCol.Insert(0, signingCert);
                certCol.RemoveAt(1);
                return certCol[0];
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        public string CreatePinToken(string pin)
        {
            var cert = PinConfig.Instance.CertificateName;
            var certificate = LoadCertificateFromCryptoStore(cert);
            var padding = PinConfig.Instance.PinPadding;
            // Without a registered certificate or padding there is nothing to sign with, so an
            // empty string is returned instead of a token.
            if (certificate == null || string.IsNullOrEmpty(padding))
            {
                return string.Empty;
            }
            return CreatePinToken(pin, padding, certificate);
        }

        private string CreatePinToken(string pin, string padding, X509Certificate2 cert)
        {
            string hashedPin = HashPin(pin, padding);
            var persistentInstallId = GetPersistentInstallId();
            return DoCryptoOperation(hashedPin, persistentInstallId, cert);
        }
        private string DoCryptoOperation(string hashedPin, string installId, X509Certificate2 signingCert)
        {
            var aud = appSettingsService.Get("PinAudience");
            var issuer = appSettingsService.Get("PinIssuerName");
            ClaimsIdentity claimsIdentity = new ClaimsIdentity();

            // suid is a fresh GUID for each token, so two tokens for the same PIN always differ.
            claimsIdentity.AddClaim(new Claim("suid", Guid.NewGuid().ToString()));
            claimsIdentity.AddClaim(new Claim("pin", hashedPin));
            claimsIdentity.AddClaim(new Claim("pid", installId));

            // Tokens are valid from now for 60 minutes and embed the public certificate.
            return JoseJwtFactory.CreateJwt(claimsIdentity, DateTime.UtcNow, DateTime.UtcNow.AddMinutes(60),
                                    aud, issuer, signingCert, true);
        }

        /// <summary>
        /// Example: pin "1234" with padding P hashes the UTF-8 bytes of "1234"+P. SHA-256 gives 32
        /// bytes, which base64 encodes to 44 characters. The same pin and padding always give the
        /// same hash.
        /// </summary>
        public string HashPin(string pin, string padding)
        {
            string pinHash = string.Empty;
            string strValue = pin + padding;
            using (SHA256Managed _sha256 = new SHA256Managed())
            {
                pinHash = Convert.ToBase64String(_sha256.ComputeHash(Encoding.UTF8.GetBytes(strValue)));
            }
            return pinHash;
        }

        private string GetPersistentInstallId()
        {
            var installId = PinConfig.Instance.PersistentInstallId;
            // Created on first use and stored, so later calls return the same id.
            if (string.IsNullOrEmpty(installId))
            {
                installId = PinConfig.Instance.PersistentInstallId
                    = Guid.NewGuid().ToString();
            }
            return installId;
        }


        private string GetSubjectName()
        {
            var tokenatorKey = GetPersistentInstallId();
            var uniquePart = Guid.NewGuid().ToString();

            // The install id and a new GUID are joined without a separator; when the id is itself
            // a GUID string, two 36-character GUIDs give "CN=" followed by 72 characters.
            return $"CN={tokenatorKey}{uniquePart}";
        }


        class JoseJwtFactory
        {
            public static string CreateJwt(ClaimsIdentity subject, DateTime created, DateTime expires, string audience, string issuerName, X509Certificate2 signingCredentials, bool includePublicKey)
            {
                // pubKey is the base64 DER of the certificate's public part only, since exporting
                // as Cert leaves out the private key.
                if (includePublicKey)
                {
                    subject.AddClaim(
                        new Claim("pubKey", Convert.ToBase64String(signingCredentials.Export(X509ContentType.Cert)))
                        );
                }
                // x5t is the base64 certificate hash, letting a verifier match the token to the
                // embedded certificate.
                var header = new Dictionary<string, object>()
                            {
                                { "typ", "JWT" },
                                { "x5t", Convert.ToBase64String(signingCredentials.GetCertHash()) }
                            };

                // The certificate's private key signs the token; if it is not an
                // RSACryptoServiceProvider, the cast yields null.
                var signingKey = signingCredentials.PrivateKey as RSACryptoServiceProvider;

                Dictionary<string, object> claimSet = new Dictionary<string, object>();
                // Only these four claim types are copied from the identity; any other claim on it
                // is ignored.
                if (subject.HasClaim(c => c.Type == "suid"))
                {
                    claimSet.Add("suid", subject.FindFirst("suid").Value);
                }
                if (subject.HasClaim(c => c.Type == "pin"))
                {
                    claimSet.Add("pin", subject.FindFirst("pin").Value);
                }
                if (subject.HasClaim(c => c.Type == "pid"))
                {
                    claimSet.Add("pid", subject.FindFirst("pid").Value);
                }
                if (subject.HasClaim(c => c.Type == "pubKey"))
                {
                    claimSet.Add("pubKey", subject.FindFirst("pubKey").Value);
                }
                claimSet.Add("iss", issuerName);
                claimSet.Add("aud", audience);
                // Times are whole seconds since 1970, written as strings; with created at now and
                // expires 60 minutes later, exp minus nbf is 3600.
                claimSet.Add("exp", ((long)(expires - new DateTime(1970, 1, 1)).TotalSeconds).ToString());
                claimSet.Add("nbf", ((long)(created - new DateTime(1970, 1, 1)).TotalSeconds).ToString());

                // dname is added only when app metadata is available.
                if (AppMetaData.Current != null)
                {
                    claimSet.Add("dname", string.Format("{0}", AppMetaData.Current.Device));
                }

                return Jose.JWT.Encode(claimSet, signingKey, JwsAlgorithm.RS256, header);
            }
        }

        // Helper method to generate the certificate

        private static X509Certificate2 GenerateSelfSignedCertificate(string subjectName, string issuerName, int keyStrength)
        {
            // Generating Random Numbers
            var random = new SecureRandom();

            // The Certificate Generator
            var certificateGenerator = new X509V3CertificateGenerator();

            // Serial Number
            var serialNumber = BigIntegers.CreateRandomInRange(BigInteger.One, BigInteger.ValueOf(Int64.MaxValue), random);
            // The serial is random between 1 and Int64.MaxValue.
            certificateGenerator.SetSerialNumber(serialNumber);

            // Signature Algorithm
            const string signatureAlgorithm = "SHA256WithRSA";
            certificateGenerator.SetSignatureAlgorithm(signatureAlgorithm);

            // Issuer and Subject Name
            var subjectDN = new X509Name(subjectName);
            var issuerDN = new X509Name(issuerName);
            // Subject and issuer get the same name, matching the self-signed certificate.
            certificateGenerator.SetIssuerDN(issuerDN);
            certificateGenerator.SetSubjectDN(subjectDN);

            // Valid For
            var notBefore = DateTime.UtcNow;
            // The certificate is valid for twelve months from the moment it is created.
            var notAfter = notBefore.AddMonths(12);

            certificateGenerator.SetNotBefore(notBefore);
            certificateGenerator.SetNotAfter(notAfter);

            // Subject Public Key
            var keyGenerationParameters = new KeyGenerationParameters(random, keyStrength);
            var keyPairGenerator = new Org.BouncyCastle.Crypto.Generators.RsaKeyPairGenerator();
            keyPairGenerator.Init(keyGenerationParameters);
            var subjectKeyPair = keyPairGenerator.GenerateKeyPair();

            certificateGenerator.SetPublicKey(subjectKeyPair.Public);

            // The certificate is signed with the new key pair's own private key.
            var x509 = certificateGenerator.Generate(subjectKeyPair.Private, random);
            var info = PrivateKeyInfoFactory.CreatePrivateKeyInfo(subjectKeyPair.Private);

            // Built from the encoded bytes alone, this object holds only the public part; the
            // private key is attached below.
            var cert = new X509Certificate2(x509.GetEncoded(), (string)null, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);

            // Re-parses the private key DER into its RSA CRT components so they can be imported
            // into a .NET RSA provider.
            var rsa = new RsaPrivateKeyStructure((Org.BouncyCastle.Asn1.Asn1Sequence)Org.BouncyCastle.Asn1.Asn1Object.FromByteArray(info.PrivateKey.GetDerEncoded()));

            RsaPrivateCrtKeyParameters rsaparams = new RsaPrivateCrtKeyParameters(rsa.Modulus, rsa.PublicExponent, rsa.PrivateExponent, rsa.Prime1, rsa.Prime2, rsa.Exponent1, rsa.Exponent2, rsa.Coefficient);

            // This provider is used to read the provider type and name for the container created
            // next.
            var rsaKey = ToRSA(rsaparams) as RSACryptoServiceProvider;
            rsaKey.PersistKeyInCsp = true;
            // A fresh uppercase GUID names a new key container, so each registration's key gets
            // its own container.
            var defaultCapi = new CspParameters(rsaKey.CspKeyContainerInfo.ProviderType, rsaKey.CspKeyContainerInfo.ProviderName, Guid.NewGuid().ToString().ToUpperInvariant())
            {
                Flags = CspProviderFlags.NoFlags
            };

            var rsaProvider = new RSACryptoServiceProvider(keyStrength, defaultCapi);
            var rsaParameters = ToRSAParameters(rsaparams);
            rsaProvider.ImportParameters(rsaParameters);

            // Returns a copy that pairs the public certificate with the imported private key.
            var signingCert = RSACertificateExtensions.CopyWithPrivateKey(cert, rsaProvider);
            return signingCert;
        }
        public static RSA ToRSA(RsaPrivateCrtKeyParameters rsaKey)
        {
            RSAParameters rsaParams = ToRSAParameters(rsaKey);
            RSA rsa = new RSACryptoServiceProvider();
            rsa.ImportParameters(rsaParams);
            return rsa;
        }

        /// <summary>
        /// .NET expects D to be as long as Modulus, and DP, DQ and InverseQ as long as P or Q.
        /// BigInteger bytes drop leading zeros, so those fields are left-padded. For a 1024-bit key
        /// the modulus is 128 bytes, so a D of 127 bytes gets one zero byte in front.
        /// </summary>
        public static RSAParameters ToRSAParameters(RsaPrivateCrtKeyParameters privKey)
        {
            RSAParameters rp;
            rp = new RSAParameters();

            rp.Modulus = privKey.Modulus.ToByteArrayUnsigned();
            rp.Exponent = privKey.PublicExponent.ToByteArrayUnsigned();
            rp.P = privKey.P.ToByteArrayUnsigned();
            rp.Q = privKey.Q.ToByteArrayUnsigned();
            rp.D = ConvertRSAParametersField(privKey.Exponent, rp.Modulus.Length);
            rp.DP = ConvertRSAParametersField(privKey.DP, rp.P.Length);
            rp.DQ = ConvertRSAParametersField(privKey.DQ, rp.Q.Length);
            rp.InverseQ = ConvertRSAParametersField(privKey.QInv, rp.Q.Length);
            return rp;
        }

        /// <summary>
        /// Right-aligns n in a zero-filled array of size bytes: for size 4 and bytes {0x12, 0x34}
        /// the result is {0x00, 0x00, 0x12, 0x34}. Bytes of equal length are returned as they are,
        /// and longer ones throw ArgumentException.
        /// </summary>
        private static byte[] ConvertRSAParametersField(BigInteger n, int size)
        {
            byte[] bs = n.ToByteArrayUnsigned();

            if (bs.Length == size)
                return bs;

            if (bs.Length > size)
                throw new ArgumentException("Specified size too small", "size");

            byte[] padded = new byte[size];
            Array.Copy(bs, 0, padded, size - bs.Length, bs.Length);
            return padded;
        }
    }
}

/*
 * Checks token storage in the local database. A saved token is encrypted at rest and decrypted on
 * read, and saving null clears it. The encrypt-then-MAC helper returns null for altered cipher
 * text or a wrong authentication key.
 */
using System.Linq;
using Employment.Mobile.Base.Portable;
using Employment.Mobile.Base.Portable.IoC;
using Employment.Mobile.Base.Portable.Models.OIDC;
using Employment.Mobile.MIVELIA.Portable.LocalDB;
using Employment.Mobile.MIVELIA.Portable.Models.OIDC;
using Xunit;

namespace Employment.Mobile.Tests.Portable
{
    public class TokenStorageTests
    {
        public TokenStorageTests()
        {
            TestEnvironment.Start();
            new BaseSeedDb();
            // The encrypted token table is created after seeding, before each test.
            ServiceFactory.Resolve<OIDCDAL>().CreateTable<EncryptedToken>();
        }

        [Fact]
        public void SavedTokenIsStoredEncryptedAndReadBack()
        {
            var dal = ServiceFactory.Resolve<OIDCDAL>();
            dal.SaveToken(new Token { GivenName = "Alex", AccessToken = "access-123", RefreshToken = "refresh-456" });

            // One save leaves exactly one row, and its text must not hold the access token in the
            // clear.
            var stored = dal.GetAll<EncryptedToken>().Single().Token;
            Assert.DoesNotContain("access-123", stored);

            var token = dal.GetToken();
            Assert.Equal("Alex", token.GivenName);
            Assert.Equal("refresh-456", token.RefreshToken);

            dal.SaveToken(null);
            Assert.Null(dal.GetToken());
        }

        [Fact]
        public void TamperedCipherTextIsRejected()
        {
            var cryptKey = AESThenHMAC.NewKey();
            var authKey = AESThenHMAC.NewKey();
            var encrypted = AESThenHMAC.SimpleEncrypt("{\"GivenName\":\"Alex\"}", cryptKey, authKey);
            var bytes = System.Convert.FromBase64String(encrypted);
            // Flipping one bit in the middle of the decoded bytes must make authentication fail.
            bytes[bytes.Length / 2] ^= 1;

            Assert.Equal("{\"GivenName\":\"Alex\"}", AESThenHMAC.SimpleDecrypt(encrypted, cryptKey, authKey));
            Assert.Null(AESThenHMAC.SimpleDecrypt(System.Convert.ToBase64String(bytes), cryptKey, authKey));
            // The right encryption key with another authentication key also yields null.
            Assert.Null(AESThenHMAC.SimpleDecrypt(encrypted, cryptKey, AESThenHMAC.NewKey()));
        }
    }
}

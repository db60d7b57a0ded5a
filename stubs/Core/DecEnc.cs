// Stand-in for Dec.Enc, the maker's licence cipher (DesEncrypt/DesDecrypt), which is not in the
// repository and cannot be had. It holds no key: every call fails, so no licence key can be made
// or read and the licence checks that use it stay closed.
using System.Security.Cryptography;

namespace Dec
{
    public class Enc
    {
        public string DesEncrypt(string text) => throw new CryptographicException("Dec.Enc: no licence key available");

        public string DesDecrypt(string text) => throw new CryptographicException("Dec.Enc: no licence key available");
    }
}

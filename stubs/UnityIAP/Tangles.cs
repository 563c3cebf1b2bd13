// Stand-in for the store's generated tangle classes (GooglePlayTangle, AppleTangle), which hide obfuscated key data:
// these hold no key and no decoder, and give an empty array.
namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }

    public static class AppleTangle
    {
        public static byte[] Data() { return new byte[0]; }
    }
}

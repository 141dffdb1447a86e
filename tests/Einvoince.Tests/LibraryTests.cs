using Library.Encryption;
using Xunit;

namespace Einvoince.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void Md5HashesText()
        {
            Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5.Encrypt("hello").ToLowerInvariant());
        }
    }
}

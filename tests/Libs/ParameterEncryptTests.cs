using System;
using PririVio.Utils;
using Xunit;

namespace PririVio.Tests.Libs
{
    public class ParameterEncryptTests
    {
        [Fact]
        public void UrlParameterRoundTripsThroughEncryptAndDecrypt()
        {
            string source = "{\"userId\":\"u-1001\",\"fileName\":\"年度报告 v2.docx\"}";

            string inUrl = ParameterEncrypt.Encrypt(source);

            // Encrypt URL-encodes twice, so the value is plain URL-safe text
            Assert.DoesNotContain("+", inUrl);
            Assert.DoesNotContain("/", inUrl);
            Assert.DoesNotContain("=", inUrl);
            string received = Uri.UnescapeDataString(Uri.UnescapeDataString(inUrl));
            Assert.Equal(source, ParameterEncrypt.Decrypt(received));
        }

        [Fact]
        public void EmptyInputThrowsAndUndecodableInputGivesEmptyText()
        {
            Assert.Throws<ArgumentNullException>(() => ParameterEncrypt.Encrypt(""));
            Assert.Throws<ArgumentNullException>(() => ParameterEncrypt.Decrypt(null));
            Assert.Equal("", ParameterEncrypt.Decrypt("not base64 %%"));
        }
    }
}

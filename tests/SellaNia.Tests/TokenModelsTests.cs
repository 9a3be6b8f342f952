using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using ZentaTro.Security.Token.Models;

namespace SellaNia.Tests
{
    public class TokenModelsTests
    {
        [Fact]
        public void ContractResolverHidesOnlyTheNamedPropertyOfTheExactType()
        {
            var resolver = new PropertyIgnoreSerializerContractResolver();
            resolver.IgnoreProperty(typeof(ApplicationTokenContents), "ClientId", "ClientId");
            var settings = new JsonSerializerSettings { ContractResolver = resolver };

            var own = JObject.Parse(JsonConvert.SerializeObject(new ApplicationTokenContents { ClientId = "c1", LegacyToken = "t" }, settings));
            Assert.Null(own.Property("ClientId"));
            Assert.Equal("t", (string)own["LegacyToken"]);
        }

        [Fact]
        public void SignedTextLeavesOutTheSupportUserAndTheTokenRoundTrips()
        {
            var contents = new ApplicationTokenContents
            {
                UserId = Guid.NewGuid(),
                ClientId = "42",
                ExpiryDate = new DateTime(2030, 1, 2, 12, 0, 0, 500, DateTimeKind.Utc),
                FCSupportUserId = Guid.NewGuid()
            };
            var signed = contents.ToString();
            Assert.StartsWith("\"Contents\":", signed);
            Assert.DoesNotContain("FCSupportUserId", signed);
            Assert.Contains("2030-01-02T12:00:00.5Z", signed);

            var token = new ApplicationToken { Contents = contents, Signature = "sig" };
            var parsed = ApplicationToken.Parse(token.ToString());
            Assert.Equal(contents.ExpiryDate, parsed.Contents.ExpiryDate.ToUniversalTime());
            Assert.Equal(contents.FCSupportUserId, parsed.Contents.FCSupportUserId);
            Assert.Equal(signed, parsed.Contents.ToString());
        }
    }
}

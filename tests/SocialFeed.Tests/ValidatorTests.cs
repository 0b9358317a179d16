using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Validators;
using Xunit;

namespace SocialFeed.Tests
{
    public class ValidatorTests
    {
        [Theory]
        [InlineData("1", true)]
        [InlineData("100", true)]
        [InlineData("0", false)]
        [InlineData("07", false)]
        [InlineData("101", false)]
        [InlineData(null, false)]
        public void Feed_post_count_must_be_1_to_100(string count, bool valid)
        {
            var result = new SocialFeedValidator(new FakeLocalizationService())
                .Validate(new SocialFeedModel { Name = "Feed", NumberOfPosts = count });

            Assert.Equal(valid, result.IsValid);
        }

        [Fact]
        public void Feed_without_name_is_refused_with_its_message()
        {
            var result = new SocialFeedValidator(new FakeLocalizationService()).Validate(new SocialFeedModel { NumberOfPosts = "5" });

            Assert.Contains(result.Errors, e => e.ErrorMessage == "ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Fields.Name.IsRequired");
        }
    }
}

/*
 * Runs the admin validators directly on models and checks only whether they pass and, for a
 * missing name, which message they give.
 */
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings;
using ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Validators;
using ObneRia.Nop.Plugins.SocialFeed.Enum.Instagram;
using Xunit;

namespace SocialFeed.Tests
{
    public class ValidatorTests
    {
        /// <summary>
        /// The count is a string: only 1 to 100 pass, and "07" fails although it reads as 7, as do
        /// 0, 101 and null.
        /// </summary>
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

            // The message compared is the resource key itself.
            Assert.Contains(result.Errors, e => e.ErrorMessage == "ObneRia.Plugins.SocialFeed.Admin.SocialFeed.Fields.Name.IsRequired");
        }
    
        /// <summary>
        /// User images need no id; tagged images do, and testing access also needs a token that is
        /// not blank, so " " fails.
        /// </summary>
        [Theory]
        [InlineData(InstagramImageType.User, null, false, null, true)]
        [InlineData(InstagramImageType.Tagged, null, false, null, false)]
        [InlineData(InstagramImageType.Tagged, "sale", true, " ", false)]
        [InlineData(InstagramImageType.Tagged, "sale", true, "token", true)]
        public void Instagram_asks_for_an_id_except_for_user_images_and_a_token_when_testing(
            InstagramImageType type, string id, bool testAccess, string token, bool valid)
        {
            var result = new InstagramSettingsValidator(new FakeLocalizationService()).Validate(new InstagramModel
            {
                ClientId = "ig-app", ClientSecret = "ig-secret", ImageType = type, IdToSpecifyTheImageType = id, TestAccess = testAccess, AccessToken = token
            });

            Assert.Equal(valid, result.IsValid);
        }
    }
}

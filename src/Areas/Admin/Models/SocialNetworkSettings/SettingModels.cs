/*
 * Gathers the Facebook, Twitter and Instagram models in one object. The constructor creates each
 * of them, so no child model is null on a new instance.
 */
namespace ObneRia.Nop.Plugins.SocialFeed.Areas.Admin.Models.SocialNetworkSettings
{
    public class SettingModels
    {
        public SettingModels()
        {
            this.FacebookModel = new FacebookModel();
            this.TwitterModel = new TwitterModel();
            this.InstagramModel = new InstagramModel();
        }

        public FacebookModel FacebookModel { get; set; }

        public TwitterModel TwitterModel { get; set; }

        public InstagramModel InstagramModel { get; set; }
    }
}

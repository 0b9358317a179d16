/*
 * Contract that takes a network's Twitter settings and returns either a number of LinqToTwitter
 * statuses for a network id or the profile info those settings lead to.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using LinqToTwitter;
using ObneRia.Nop.Plugins.SocialFeed.DTOs;
using ObneRia.Nop.Plugins.SocialFeed.Domain.SocialNetworkSettings;

namespace ObneRia.Nop.Plugins.SocialFeed.Services
{
    public interface ITwitterService
    {
        Task<List<Status>> GetTweets(int socialNetworkId, int tweetsCount, Twitter twitterSettings);

        Task<SocialNetworkProfileInfo> GetTwitterUserProfileInfo(Twitter twitterSettings);
    }
}

/*
 * Display shape for one Twitter status: creation time, text, numeric status id and author details.
 */
using System;

namespace ObneRia.Nop.Plugins.SocialFeed.Models.SocialNetworks.Twitter
{
    public class StatusModel
    {
        public DateTime? CreatedAt { get; set; }

        public string Text { get; set; }

        public ulong StatusID { get; set; }

        public UserModel UserModel { get; set; }
    }
}

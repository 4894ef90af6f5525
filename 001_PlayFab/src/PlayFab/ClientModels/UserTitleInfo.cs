/*
 * Holds a player's account details for one title; LastLogin, FirstLogin, Origination and isBanned
 * may be absent, while Created always holds a value.
 */
using PlayFab.ClientModels;
using System;
 
 
 
namespace PlayFab.ClientModels
{
    public class UserTitleInfo
    {
        public UserTitleInfo() { }

        public string DisplayName { get; set; }
        public UserOrigination? Origination { get; set; }
        public DateTime Created { get; set; }
        public DateTime? LastLogin { get; set; }
        public DateTime? FirstLogin { get; set; }
        public bool? isBanned { get; set; }

    }
}

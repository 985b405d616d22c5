/*
 * Holds the mutable state of one named session: search inputs, paging and scroll counters,
 * processing flags, collected targets, results and logs, two string id lists, and three tallies.
 * The constructor fills every field with a default, so all lists start empty and non-null. SetData
 * swaps in new result and log lists, and it stamps LastUpdate.
 */
using System;
using System.Collections.Generic;

namespace Obsalin
{
    public class AppSession
    {
        /// <summary>
        /// Page starts at 1, while ScrollKe and the tallies start at 0. TargetLimit defaults to 6,
        /// and the cfg reference is stored as given.
        /// </summary>
        public AppSession(string code, string name, AppSettings cfg)
        {
            Code = code;
            Name = name;
            LastProcess = "";
            SearchKeyword = "";
            Category = "";
            TargetLimit = 6;
            IsDebug = false;
            IsLoadImage = false;
            Page = 1;
            ScrollKe = 0;
            IsProcessing = false;
            IsStopScroll = false;
            Settings = cfg;
            Targets = new List<LeadTarget>();
            Results = new List<Lead>();
            Logs = new List<Log>();
            ListIds = new List<string>();
            ListIdsStr = new List<string>();
            JmlInsert = 0;
            JmlUpdate = 0;
            JmlIgnored = 0;
            // The timestamp is UTC, so compare it against DateTime.UtcNow rather than local time.
            LastUpdate = DateTime.UtcNow;
        }

        public string Code { get; set; }
        public string Name { get; set; }
        public string LastProcess { get; set; }
        public string SearchKeyword { get; set; }
        public string Category { get; set; }
        public int TargetLimit { get; set; }
        public bool IsDebug { get; set; }
        public bool IsLoadImage { get; set; }
        public int Page { get; set; }
        public int ScrollKe { get; set; }
        public bool IsProcessing { get; set; }
        public bool IsStopScroll { get; set; }
        public AppSettings Settings { get; set; }

        public List<LeadTarget> Targets { get; set; }
        public List<Lead> Results { get; set; }
        public List<Log> Logs { get; set; }
        public List<string> ListIds { get; set; }
        public List<string> ListIdsStr { get; set; }

        
        public int JmlInsert { get; set; }
        public int JmlUpdate { get; set; }
        public int JmlIgnored { get; set; }
        
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// Stores the caller's list references without copying them, so later edits to those lists
        /// show up here. Targets and the tallies are left unchanged.
        /// </summary>
        public void SetData(List<Lead> results, List<Log> logs)
        {
            Results = results;
            Logs = logs;
            LastUpdate = DateTime.UtcNow;
        }
    }
}

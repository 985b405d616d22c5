/*
 * Default texts for the page's tips, captions and log lines, read through
 * BaseConfig<UiMessages>.Current. Several hold numbered placeholders for values.
 */
using Sunny.UI;

namespace Obsalin
{
    /// <summary>
    /// The messages that the pages show.
    /// </summary>
    public class UiMessages : BaseConfig<UiMessages>
    {
        public string AreYouSureClear { get; set; } = "Clear the browser's cache and reopen the page?";
        public string Successfully { get; set; } = "Done";
        public string NoResultStop { get; set; } = "No ads found on this page";
        /// <summary>
        /// {0} takes the step number and {1} the error text.
        /// </summary>
        public string Cannot_Complete_Process { get; set; } = "Cannot complete the process at step {0}: {1}";
        public string SelectListBeforeStart { get; set; } = "Tick a list in Save to List before you start";
        public string LimitBeforeStart { get; set; } = "Type a number of leads in the limit box before you start";
        public string Starting { get; set; } = "Starting";
        /// <summary>
        /// BtnProses shows this during a run; SetRunning restores the button's first caption after
        /// it.
        /// </summary>
        public string Stop { get; set; } = "Stop";
        public string NewListName { get; set; } = "Name of the new list";
        /// <summary>
        /// {0} takes the count of leads read.
        /// </summary>
        public string LeadsRead { get; set; } = "{0} leads read";
        /// <summary>
        /// {0}, {1} and {2} take the counts of inserted, updated and ignored leads. Inserted and
        /// updated match the server's reply messages for a saved lead.
        /// </summary>
        public string LeadsSaved { get; set; } = "Saved leads: {0} inserted, {1} updated, {2} ignored";
    }
}

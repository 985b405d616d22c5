/*
 * Tests a target's ExtId for exact, case-sensitive equality with ExtId.
 */
namespace Obsalin
{
    public class ExtIdFilter
    {
        public string ExtId { get; set; }

        public bool MatchesExtId(LeadTarget target) => target.ExtId == ExtId;
    }
}

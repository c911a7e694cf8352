/*
 * Holds the player's renown, companions and expeditions; a companion's visibility and usability
 * each come from its override entry when one exists, otherwise from whether it is unlocked, so an
 * override of false hides even an unlocked companion.
 */
using System.Collections.Generic;

namespace BeastBreaker.Data
{
    public class AvatarData
    {
        public int renownLevel;
        public List<CompanionData> unlockedCompanions = new List<CompanionData>();
        public Dictionary<CompanionData, bool> companionVisibilityOverride = new Dictionary<CompanionData, bool>();
        public Dictionary<CompanionData, bool> companionUsabilityOverride = new Dictionary<CompanionData, bool>();
        public List<ExpeditionData> availableExpeditions = new List<ExpeditionData>();

        public bool GetCompanionVisibility(CompanionData companion)
        {
            return companionVisibilityOverride.TryGetValue(companion, out bool visible) ? visible : unlockedCompanions.Contains(companion);
        }

        public bool GetCompanionUsability(CompanionData companion)
        {
            return companionUsabilityOverride.TryGetValue(companion, out bool usable) ? usable : unlockedCompanions.Contains(companion);
        }
    }
}

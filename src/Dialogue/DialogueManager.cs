/*
 * Tracks pending dialogue events, story phases and enabled access points, with script metadata
 * loaded once from the DialogueScriptMetadata label in the constructor. Trigger picks the pending
 * script events whose metadata names the given trigger and whose conditions all hold, and awaits
 * the onScriptEventsTriggered handler with them. CompleteEvent removes an event and applies its
 * script's effects: follow-up events, a story phase and companion overrides. Conditions and
 * overrides read GlobalGameData.I, so its avatar data must exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.Data;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.Dialogue
{
    public class DialogueManager
    {
        public List<DialogueEvent> activeEvents = new List<DialogueEvent>();
        public Dictionary<string, int> storyProgress = new Dictionary<string, int>();
        public Func<DialogueScriptMetadata[], Task> onScriptEventsTriggered;

        private Dictionary<string, DialogueScriptMetadata> metadata;
        private HashSet<string> enabledAccessPoints = new HashSet<string>();

        public DialogueManager()
        {
            // ToDictionary throws if two metadata assets share an id.
            metadata = Addressables.LoadAssetsAsync<DialogueScriptMetadata>("DialogueScriptMetadata", null).WaitForCompletion().ToDictionary(m => m.id);
        }

        public DialogueScriptMetadata GetMetadata(string id)
        {
            metadata.TryGetValue(id, out DialogueScriptMetadata script);
            return script;
        }

        public bool AreConditionsFulfilled(List<DialogueCondition> conditions)
        {
            GlobalGameData data = GlobalGameData.I;
            // All is true for an empty list, so a script without conditions always passes; an
            // AccessPoint condition holds when its companion's id was enabled, and with no
            // selected expedition a Quest condition holds only when its quest is null.
            return conditions.All(condition => condition.type switch
            {
                DialogueConditionType.Renown => data.avatarData.renownLevel >= condition.renown,
                DialogueConditionType.Quest => data.selectedExpedition?.quest == condition.quest,
                _ => enabledAccessPoints.Contains(condition.companion.id)
            });
        }

        public async Task Trigger(DialogueScriptTrigger trigger)
        {
            DialogueScriptMetadata[] scripts = activeEvents.Where(e => e.type == DialogueEventType.DialogueScript)
                .Select(e => GetMetadata(e.id))
                .Where(m => m != null && m.trigger == trigger && AreConditionsFulfilled(m.conditions))
                .ToArray();
            if (scripts.Length > 0)
            {
                await onScriptEventsTriggered(scripts);
            }
        }

        public void CompleteEvent(string id)
        {
            // Removal comes before the metadata check, so an id without metadata is simply
            // dropped.
            activeEvents.RemoveAll(e => e.id == id);
            DialogueScriptMetadata script = GetMetadata(id);
            if (script == null)
            {
                return;
            }
            activeEvents.AddRange(script.followUpEvents);
            if (!string.IsNullOrEmpty(script.story))
            {
                // Overwrites the phase, so a script with a lower phase moves the story back.
                storyProgress[script.story] = script.phase;
            }
            AvatarData avatarData = GlobalGameData.I.avatarData;
            foreach (CompanionOverride companionOverride in script.companionOverrides)
            {
                avatarData.companionVisibilityOverride[companionOverride.companion] = companionOverride.visible;
                avatarData.companionUsabilityOverride[companionOverride.companion] = companionOverride.usable;
            }
        }

        public void DisableAllAccessPoints()
        {
            enabledAccessPoints.Clear();
        }

        public void EnableAccessPoint(string companionId)
        {
            enabledAccessPoints.Add(companionId);
        }
    }
}

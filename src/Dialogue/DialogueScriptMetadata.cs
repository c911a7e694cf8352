/*
 * Describes a dialogue script: the trigger it answers, conditions that must all hold, and what
 * completing it does, namely follow-up events, a story phase and companion overrides. A condition
 * reads only the field matching its type: renown as a minimum level, quest as the selected
 * expedition's quest, companion as an access point.
 */
using System.Collections.Generic;
using BeastBreaker.Data;
using UnityEngine;

namespace BeastBreaker.Dialogue
{
    public class DialogueScriptMetadata : ScriptableObject
    {
        public string id;
        public DialogueScriptTrigger trigger;
        public string type;
        public string dialogueData;
        public List<DialogueCondition> conditions = new List<DialogueCondition>();
        public List<DialogueEvent> followUpEvents = new List<DialogueEvent>();
        public string story;
        public int phase;
        public List<CompanionOverride> companionOverrides = new List<CompanionOverride>();
    }

    public enum DialogueConditionType
    {
        Renown,
        Quest,
        AccessPoint
    }

    public class DialogueCondition
    {
        public DialogueConditionType type;
        public int renown;
        public QuestData quest;
        public CompanionData companion;
    }

    public class CompanionOverride
    {
        public CompanionData companion;
        public bool visible;
        public bool usable;
    }
}

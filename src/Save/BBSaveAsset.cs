/*
 * A save as an asset: renown, unlocked companions by id, pending dialogue events and story phases,
 * which SaveSystem.LoadNewGame copies into the game state.
 */
using System.Collections.Generic;
using BeastBreaker.Dialogue;
using UnityEngine;

namespace BeastBreaker.Save
{
    public class BBSaveAsset : ScriptableObject
    {
        public BBSave save;
    }

    public class BBSave
    {
        public int renownLevel;
        public List<string> unlockedCompanions = new List<string>();
        public List<DialogueEvent> activeEvents = new List<DialogueEvent>();
        public Dictionary<string, int> storyProgress = new Dictionary<string, int>();
    }
}

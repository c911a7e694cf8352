/*
 * Wraps dialogue data in an asset: an ordered list of lines, each with the actor who speaks it and
 * its text.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.Dialogue
{
    public class DialogueDataObj : ScriptableObject
    {
        public DialogueData data;
    }

    public class DialogueData
    {
        public List<DialogueLineData> lines = new List<DialogueLineData>();
    }

    public class DialogueLineData
    {
        public string actor;
        public string text;
    }
}

/*
 * A quest asset naming its biome and a quest chained after it.
 */
using UnityEngine;

namespace BeastBreaker.Data
{
    public class QuestData : ScriptableObject
    {
        public BiomeData biome;
        public QuestData chainedQuest;
    }
}

/*
 * An asset type with no fields, referenced by quests and expeditions.
 */
using UnityEngine;

namespace BeastBreaker.Data
{
    public class BiomeData : ScriptableObject
    {
    }
}

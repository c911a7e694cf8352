/*
 * A companion asset whose id is matched against enabled access points.
 */
using UnityEngine;

namespace BeastBreaker.Data
{
    public class CompanionData : ScriptableObject
    {
        public string id;
    }
}

using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker
{
    public class BBToolbox : MonoBehaviour
    {
        public static BBToolbox I;

        public AlertMenu alertMenu;

        private void Awake()
        {
            I = this;
        }

        /// <summary>
        /// Returns a task that is already complete.
        /// </summary>
        public Task<AlertMenu> GetAlertMenu()
        {
            return Task.FromResult(alertMenu);
        }
    }
}

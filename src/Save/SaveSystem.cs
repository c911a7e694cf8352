/*
 * Applies a save onto the current GlobalGameData, so NewGame must have run first. Companions load
 * one by one by id and a missing one throws; events are appended to any already pending, while
 * story progress is replaced by a copy.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;

namespace BeastBreaker.Save
{
    public class SaveSystem
    {
        public static SaveSystem I = new SaveSystem();

        public async Task LoadNewGame(BBSave save)
        {
            GlobalGameData data = GlobalGameData.I;
            data.avatarData.renownLevel = save.renownLevel;
            foreach (string id in save.unlockedCompanions)
            {
                data.avatarData.unlockedCompanions.Add(await AssetManager.I.Load<CompanionData>(id, AssetGroup.Companion, "companion data"));
            }
            data.dialogueManager.activeEvents.AddRange(save.activeEvents);
            data.dialogueManager.storyProgress = new Dictionary<string, int>(save.storyProgress);
        }
    }
}

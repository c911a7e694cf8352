/*
 * Turns pending quest events into expeditions and removes expeditions when their quest succeeds.
 * SetupNewQuests loads each quest event's QuestData by the event id, adds an expedition for its
 * biome, then completes the event, which may add follow-up events.
 */
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker.AssetManagement;
using BeastBreaker.Dialogue;

namespace BeastBreaker.Data
{
    public class ExpeditionData
    {
        public BiomeData biome;
        public QuestData quest;
    }

    public class QuestManager
    {
        public async Task SetupNewQuests()
        {
            DialogueManager dialogueManager = GlobalGameData.I.dialogueManager;
            // ToList copies the matches first, since CompleteEvent edits activeEvents during the
            // loop and a live Where over it would break.
            foreach (DialogueEvent questEvent in dialogueManager.activeEvents.Where(e => e.type == DialogueEventType.Quest).ToList())
            {
                AddQuestExpedition(await AssetManager.I.Load<QuestData>(questEvent.id, AssetGroup.Quest, "quest data"));
                dialogueManager.CompleteEvent(questEvent.id);
            }
        }

        public ExpeditionData AddQuestExpedition(QuestData quest)
        {
            ExpeditionData expedition = new ExpeditionData { biome = quest.biome, quest = quest };
            GlobalGameData.I.avatarData.availableExpeditions.Add(expedition);
            return expedition;
        }

        public void CompleteQuest(QuestData quest, bool success)
        {
            if (success)
            {
                GlobalGameData.I.avatarData.availableExpeditions.RemoveAll(e => e.quest == quest);
            }
        }
    }
}

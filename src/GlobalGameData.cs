/*
 * A static shared instance holds the game's state; its fields stay null until NewGame creates
 * avatar data and both managers and clears the selected expedition.
 */
using BeastBreaker.Data;
using BeastBreaker.Dialogue;

namespace BeastBreaker
{
    public class GlobalGameData
    {
        public static GlobalGameData I = new GlobalGameData();

        public AvatarData avatarData;
        public DialogueManager dialogueManager;
        public QuestManager questManager;
        public ExpeditionData selectedExpedition;

        public void NewGame()
        {
            avatarData = new AvatarData();
            dialogueManager = new DialogueManager();
            questManager = new QuestManager();
            selectedExpedition = null;
        }
    }
}

/*
 * A pending event: its id keys script metadata or quest data.
 */
namespace BeastBreaker.Dialogue
{
    public enum DialogueEventType
    {
        DialogueScript,
        Quest
    }

    public class DialogueEvent
    {
        public string id;
        public DialogueEventType type;
    }
}

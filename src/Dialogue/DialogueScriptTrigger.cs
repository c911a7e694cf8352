/*
 * Names the moments at which DialogueManager.Trigger looks for scripts; a script is picked only
 * when its trigger field equals the value passed.
 */
namespace BeastBreaker.Dialogue
{
    public enum DialogueScriptTrigger
    {
        EnterAvatarRoom,
        EnterKitchenRoom,
        EnterGymRoom,
        EnterDexterity,
        EnterStrength,
        CharacterAccess,
        EnterMap,
        EternalBridgeDoor,
        BridgeEntranceEvent,
        BridgeArrive,
        CombatGameplayEnable,
        QuestTargets,
        RoadSignActivationEvent,
        NestActivationEvent,
        HealingNodeActivationEvent,
        BossActivationEvent,
        BossDefeatedEvent,
        FunfactScriptEvent,
        InteractiveFunfactIntroEvent,
        InteractiveFunfactEvent,
        VictoryEvent,
        InteractiveFunfactOutroEvent
    }
}

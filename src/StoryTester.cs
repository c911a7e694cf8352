/*
 * Drives a new game through its story from a set of debug buttons and shows the game state as text
 * in pooled UI lists. Start loads a new-game save, subscribes to triggered dialogue scripts and
 * sets up quests. Each room action clears the recent conversation list and awaits one or more
 * dialogue triggers; meanwhile OnScriptsTriggered records each played script's lines and completes
 * its event. ShowState then redraws everything. StartQuest plays a whole expedition, including any
 * chained quests, with combat always counted as won. AutoAdvance repeats the room visits until a
 * pass produces no conversation and then starts a quest.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BeastBreaker;
using BeastBreaker.AssetManagement;
using BeastBreaker.Data;
using BeastBreaker.Dialogue;
using BeastBreaker.Save;
using UnityEngine;
using UnityEngine.AddressableAssets;
using TMPro;
using UnityAsync;
using static BeastBreaker.Dialogue.DialogueScriptTrigger;

public class StoryTester : MonoBehaviour
{
    public BBSaveAsset newGameSaveAsset;
    public QuestData firstQuest;
    public PrefabPool storyPool;
    public PrefabPool scriptPool;
    public PrefabPool questPool;
    public PrefabPool characterPool;
    public PrefabPool convoPool;
    public TMP_Text renownText;
    public int maxRecentConvos = 20;

    public Galnefen.ToggleButton hearthButton;
    public Galnefen.ToggleButton kitchenButton;
    public Galnefen.ToggleButton forgeButton;
    public Galnefen.ToggleButton cellarButton;
    public Galnefen.ToggleButton mapButton;
    public Galnefen.ToggleButton startQuestButton;
    public Galnefen.ToggleButton autoAdvanceButton;

    /// <summary>
    /// Lines from the most recent action only: each room method clears it before triggering, and
    /// OnScriptsTriggered appends to it while those triggers run.
    /// </summary>
    private List<string> recentConvos = new List<string>();

    private async void Start()
    {
        hearthButton.onConfirm += EnterHearth;
        kitchenButton.onConfirm += EnterKitchen;
        forgeButton.onConfirm += EnterForge;
        cellarButton.onConfirm += EnterCellar;
        mapButton.onConfirm += ViewMap;
        startQuestButton.onConfirm += StartQuest;
        autoAdvanceButton.onConfirm += AutoAdvance;
        
        // The game is reset before the save asset is loaded into it.
        GlobalGameData.I.NewGame();
        await SaveSystem.I.LoadNewGame(newGameSaveAsset.save);
        // Set after the save is loaded, so the loaded value doesn't replace it.
        GlobalGameData.I.avatarData.renownLevel = 30;
        // Subscribed before SetupNewQuests so that scripts fired during quest setup are also
        // recorded.
        GlobalGameData.I.dialogueManager.onScriptEventsTriggered += OnScriptsTriggered;
        await GlobalGameData.I.questManager.SetupNewQuests();
        ShowState();
    }

    private void ShowState()
    {
        // Every pool is emptied first, so each redraw shows only the current state and not entries
        // left from earlier calls.
        storyPool.DespawnAll();
        scriptPool.DespawnAll();
        questPool.DespawnAll();
        characterPool.DespawnAll();
        convoPool.DespawnAll();
        List<string> events = GetEvents();
        foreach (string e in events)
        {
            TMP_Text text = scriptPool.Spawn<TMP_Text>();
            text.text = e;
        }

        List<string> stories = GetStories();
        foreach (string s in stories)
        {
            TMP_Text text = storyPool.Spawn<TMP_Text>();
            text.text = s;
        }
        List<string> characters = GetCharacters();
        foreach (string c in characters)
        {
            TMP_Text text = characterPool.Spawn<TMP_Text>();
            text.text = c;
        }
        List<string> quests = GetQuests();
        foreach (string q in quests)
        {
            TMP_Text text = questPool.Spawn<TMP_Text>();
            text.text = q;
        }
        foreach (string c in recentConvos)
        {
            TMP_Text text = convoPool.Spawn<TMP_Text>();
            text.text = c;
        }

        // Shown on every redraw, so changes from dialogue or quests appear after each action.
        renownText.text = $"Renown: {GlobalGameData.I.avatarData.renownLevel}";

    }

    /// <summary>
    /// Builds one label per active dialogue event. A script event with no metadata is shown in red
    /// and any other event type without metadata as "Type(id)". An event whose conditions are met
    /// shows its plain id, and one whose conditions are unmet is shown in yellow.
    /// </summary>
    private List<string> GetEvents()
    {
        List<string> events = new List<string>();
        DialogueManager dialogueManager = GlobalGameData.I.dialogueManager;

        foreach (DialogueEvent e in dialogueManager.activeEvents)
        {
            DialogueScriptMetadata metadata = dialogueManager.GetMetadata(e.id);
            // Null metadata counts as fulfilled here, but the null branch below is checked first,
            // so the flag matters only when metadata exists.
            bool fulfilled = metadata == null || dialogueManager.AreConditionsFulfilled(metadata.conditions);
            if (metadata == null)
            {
                if (e.type == DialogueEventType.DialogueScript)
                {
                    events.Add($"<color=red>{e.id}</color>");
                }
                else
                {
                    events.Add($"{e.type}({e.id})");
                }
            }
            else if (fulfilled)
            {
                events.Add(e.id);
            }
            else
            {
                events.Add($"<color=yellow>{e.id}</color>");
            }
        }
        return events;
    }

    private List<string> GetCharacters()
    {
        List<string> chars = new List<string>();

        GlobalGameData data = GlobalGameData.I;
        var visKeys = data.avatarData.companionVisibilityOverride.Keys;
        var useKeys = data.avatarData.companionUsabilityOverride.Keys;
        // Union drops duplicates, so a companion that is unlocked and also has visibility or
        // usability overrides is listed once.
        foreach (CompanionData character in data.avatarData.unlockedCompanions.Union(visKeys).Union(useKeys))
        {
            chars.Add($"{character.id} - V:{data.avatarData.GetCompanionVisibility(character)} U:{data.avatarData.GetCompanionUsability(character)}");
        }
        return chars;
    }

    private async void AutoAdvance()
    {
        // Kept disabled until the loop and quest start finish, so a second press can't start
        // another run.
        autoAdvanceButton.interactable = false;
        bool triggerRanInLoop = false;
        do
        {
            triggerRanInLoop = false;
            EnterHearth();
            // Read right after the room call returns, so only conversation already added by then
            // counts toward another pass.
            if (recentConvos.Count > 0) triggerRanInLoop = true;
            // Waits one frame between rooms.
            await Await.NextUpdate();

            EnterKitchen();
            if (recentConvos.Count > 0) triggerRanInLoop = true;
            await Await.NextUpdate();
            
            EnterForge();
            if (recentConvos.Count > 0) triggerRanInLoop = true;
            await Await.NextUpdate();
            
            EnterCellar();
            if (recentConvos.Count > 0) triggerRanInLoop = true;
            await Await.NextUpdate();

            ViewMap();
            if (recentConvos.Count > 0) triggerRanInLoop = true;
            await Await.NextUpdate();
        }
        while (triggerRanInLoop);
        // Runs once no pass added conversation; it returns early when no expedition is available.
        StartQuest();
        autoAdvanceButton.interactable = true;
    }

    private List<string> GetStories()
    {
        List<string> stories = new List<string>();
        foreach (KeyValuePair<string, int> kvp in GlobalGameData.I.dialogueManager.storyProgress)
        {
            // Stored phases start at zero and are shown from one, so a stored 0 reads "Phase: 1".
            stories.Add(kvp.Key + " Phase: " + (kvp.Value + 1));
        }
        return stories;
    }

    private List<string> GetQuests()
    {
        List<string> quests = new List<string>();
        foreach (ExpeditionData expedition in GlobalGameData.I.avatarData.availableExpeditions)
        {
            quests.Add(expedition.biome.name + "/" + expedition.quest.name);
        }
        return quests;
    }

    public async void EnterHearth()
    {
        recentConvos.Clear();
        await GlobalGameData.I.dialogueManager.Trigger(EnterAvatarRoom);
        ShowState();
    }

    public async void EnterKitchen()
    {
        recentConvos.Clear();
        await GlobalGameData.I.dialogueManager.Trigger(EnterKitchenRoom);
        ShowState();
    }
    public async void EnterForge()
    {
        recentConvos.Clear();
        // The forge raises three triggers in a row, each awaited, so their scripts are recorded in
        // this order.
        await GlobalGameData.I.dialogueManager.Trigger(EnterGymRoom);
        await GlobalGameData.I.dialogueManager.Trigger(EnterDexterity);
        await GlobalGameData.I.dialogueManager.Trigger(EnterStrength);
        ShowState();
    }
    public async void EnterCellar()
    {
        recentConvos.Clear();
        await GlobalGameData.I.dialogueManager.Trigger(CharacterAccess);
        ShowState();
    }

    public async void ViewMap()
    {
        recentConvos.Clear();
        await GlobalGameData.I.dialogueManager.Trigger(EnterMap);
        ShowState();
    }

    public async void StartQuest() // magic string :'(
    {
        // Must be explicitly given with PlanExpedition, and NOT just after PlotTriggered
        if (GlobalGameData.I.avatarData.availableExpeditions.Count == 0)
        {
            return;
        }
        // No quest starts while a PlanExpedition event is still active.
        if (GlobalGameData.I.dialogueManager.activeEvents.Any(e => e.id == "PlanExpedition"))
        {
            return;
        }
        List<string> quests = new List<string>();
        foreach (ExpeditionData expedition in GlobalGameData.I.avatarData.availableExpeditions)
        {
            quests.Add(expedition.quest.name);
        }
        int whichIndex = 0;
        if (quests.Count > 1)
        {
            // The menu lists quest names in the same order as availableExpeditions, so the chosen
            // index picks the matching expedition; with one expedition the prompt is skipped and
            // index 0 is used.
            whichIndex = await (await BBToolbox.I.GetAlertMenu()).PromptOptions("Which Quest?", "Select a Quest", quests.ToArray());
        }
        recentConvos.Clear();
        // Cellar and map triggers run before the expedition, as a player would pass them on the
        // way out.
        await GlobalGameData.I.dialogueManager.Trigger(CharacterAccess);
        await GlobalGameData.I.dialogueManager.Trigger(EnterMap);
        await ResolveQuestExpedition(GlobalGameData.I.avatarData.availableExpeditions[whichIndex]);
        await RefreshAccessPoints();
        // New quests are set up after the expedition so the finished quest's results can affect
        // which expeditions come next.
        await GlobalGameData.I.questManager.SetupNewQuests();
        await GlobalGameData.I.dialogueManager.Trigger(EternalBridgeDoor);
        // Cleared here after ResolveQuestExpedition has set it, before returning home to the
        // hearth.
        GlobalGameData.I.selectedExpedition = null;
        await GlobalGameData.I.dialogueManager.Trigger(EnterAvatarRoom);
        ShowState();
    }

    /// <summary>
    /// Sets the selected expedition, then fires in order the triggers an expedition would raise
    /// from the bridge through combat, boss and fun facts. It then marks the quest complete and
    /// fires the victory and outro triggers. If the quest has a chained quest, an expedition is
    /// added for it and resolved recursively, so a whole chain finishes in one call.
    /// </summary>
    private async Task ResolveQuestExpedition(ExpeditionData expedition)
    {
        QuestData quest = expedition.quest;
        GlobalGameData.I.selectedExpedition = expedition;
        await GlobalGameData.I.dialogueManager.Trigger(BridgeEntranceEvent);
        await GlobalGameData.I.dialogueManager.Trigger(BridgeArrive);
        // Refreshed after arriving at the bridge, so access points match companion visibility
        // before combat triggers run.
        await RefreshAccessPoints();
        //Has to trigger something relevant to enable the combat gamemode
        await GlobalGameData.I.dialogueManager.Trigger(CombatGameplayEnable);
        await GlobalGameData.I.dialogueManager.Trigger(QuestTargets);
        await GlobalGameData.I.dialogueManager.Trigger(RoadSignActivationEvent);
        await GlobalGameData.I.dialogueManager.Trigger(NestActivationEvent);
        await GlobalGameData.I.dialogueManager.Trigger(HealingNodeActivationEvent);
        await GlobalGameData.I.dialogueManager.Trigger(BossActivationEvent);
        await GlobalGameData.I.dialogueManager.Trigger(BossDefeatedEvent);
        await GlobalGameData.I.dialogueManager.Trigger(FunfactScriptEvent);
        await GlobalGameData.I.dialogueManager.Trigger(InteractiveFunfactIntroEvent);
        await GlobalGameData.I.dialogueManager.Trigger(InteractiveFunfactEvent);
        // Combat is never simulated; every quest is completed as a success.
        bool combatSuccess = true;
        GlobalGameData.I.questManager.CompleteQuest(quest, combatSuccess);
        await GlobalGameData.I.dialogueManager.Trigger(VictoryEvent);
        await GlobalGameData.I.dialogueManager.Trigger(InteractiveFunfactOutroEvent);
        
        if (quest.chainedQuest != null)
        {
            ExpeditionData chainedExpedition = GlobalGameData.I.questManager.AddQuestExpedition(quest.chainedQuest);
            await ResolveQuestExpedition(chainedExpedition);
        }
    }

    private async Task OnScriptsTriggered(DialogueScriptMetadata[] scripts)
    {
        foreach (DialogueScriptMetadata script in scripts)
        {
            // A bold header naming the script's trigger, id and type precedes its lines.
            recentConvos.Add($"<b><color=white>{script.trigger}/{script.id} ({script.type})</color></b>");
            DialogueDataObj dialogueObj = await AssetManager.I.Load<DialogueDataObj>(script.dialogueData, AssetGroup.Dialogue, "dialogue data scriptable object");
            foreach (DialogueLineData line in dialogueObj.data.lines)
            {
                // Lines with empty text are skipped and add nothing to the list.
                if (!string.IsNullOrEmpty(line.text))
                {
                    recentConvos.Add($"{line.actor}: {line.text}");
                }
            }
            // Each script's event is completed after its lines are read, so it drops out of the
            // active events shown by GetEvents.
            GlobalGameData.I.dialogueManager.CompleteEvent(script.id);
        }
    }

    /// <summary>
    /// Turns off every access point, then loads all companion data assets under the "CompanionData"
    /// key and turns back on the access point for each currently visible companion.
    /// </summary>
    private async Task RefreshAccessPoints()
    {
        GlobalGameData.I.dialogueManager.DisableAllAccessPoints();
        var handle = Addressables.LoadAssetsAsync<CompanionData>("CompanionData", null);
        foreach (CompanionData data in await handle.Task)
        {
            if (GlobalGameData.I.avatarData.GetCompanionVisibility(data))
            {
                GlobalGameData.I.dialogueManager.EnableAccessPoint(data.id);
            }
        }
        // The handle is released after the loop.
        Addressables.Release(handle);
    }
}

/*
 * Checks the story tester end to end: each test gets a fresh Scene, since xUnit constructs the
 * class anew for every test, enters words through Enter and compares the texts in the tester's
 * pools, the renown text and the alert menu. The expected strings come from the catalog content
 * that the scene loads.
 */
using System;
using System.IO;
using BeastBreaker;
using Galnefen;
using Xunit;

public class StoryTesterTests
{
    private Scene scene = new Scene();

    /// <summary>
    /// Takes a selector so a test names the pool inline, as t =&gt; t.questPool, and gets that
    /// pool's texts as an array for Assert.Equal.
    /// </summary>
    private string[] Shown(Func<StoryTester, PrefabPool> pool)
    {
        return Scene.Texts(pool(scene.tester)).ToArray();
    }

    [Fact]
    public void StartShowsTheNewGame()
    {
        Assert.Equal(new[] { "<color=red>LostLetter</color>", "<color=yellow>ElderCouncil</color>", "HearthWelcome", "<color=yellow>CellarVisit</color>", "PlanExpedition" }, Shown(t => t.scriptPool));
        Assert.Equal(new[] { "Main Phase: 1" }, Shown(t => t.storyPool));
        Assert.Equal(new[] { "Ayla - V:True U:True" }, Shown(t => t.characterPool));
        Assert.Equal(new[] { "Woods/FirstQuest" }, Shown(t => t.questPool));
        Assert.Equal("Renown: 30", scene.tester.renownText.text);
    }

    [Fact]
    public void RoomsLogAndCompleteTheirScripts()
    {
        scene.Enter("hearth");
        Assert.Equal(new[] { "<b><color=white>EnterAvatarRoom/HearthWelcome (Story)</color></b>", "Ayla: Welcome home." }, Shown(t => t.convoPool));
        Assert.Equal(new[] { "Main Phase: 2" }, Shown(t => t.storyPool));
        scene.Enter("kitchen");
        Assert.Equal(new[] { "<b><color=white>EnterKitchenRoom/KitchenMeal (Talk)</color></b>", "Ayla: Eat up." }, Shown(t => t.convoPool));
        Assert.Equal(new[] { "<color=red>LostLetter</color>", "<color=yellow>ElderCouncil</color>", "<color=yellow>CellarVisit</color>", "PlanExpedition", "ForgeTraining", "Quest(SideQuest)" }, Shown(t => t.scriptPool));
        scene.Enter("forge");
        Assert.Equal(new[] { "Ayla - V:True U:False" }, Shown(t => t.characterPool));
    }

    [Fact]
    public void ConditionsHoldOnlyWhenMet()
    {
        GlobalGameData data = GlobalGameData.I;
        // holds looks up a script's metadata by id and evaluates its conditions against the
        // current global state.
        Func<string, bool> holds = id => data.dialogueManager.AreConditionsFulfilled(data.dialogueManager.GetMetadata(id).conditions);
        Assert.False(holds("ElderCouncil") || holds("BridgeArrival") || holds("CellarVisit"));
        data.avatarData.renownLevel = 50;
        // The Quest condition then compares against the quest of the first available expedition,
        // which must be the one BridgeArrival names for the next assert to pass.
        data.selectedExpedition = data.avatarData.availableExpeditions[0];
        data.dialogueManager.EnableAccessPoint("Ayla");
        Assert.True(holds("ElderCouncil") && holds("BridgeArrival") && holds("CellarVisit"));
    }

    [Fact]
    public void StartQuestPlaysTheChainOnceTheMapIsSeen()
    {
        // Before the map is entered, quest and cellar change nothing shown: the quest list keeps
        // its one entry and no conversation is logged.
        scene.Enter("quest");
        scene.Enter("cellar");
        Assert.Equal(new[] { "Woods/FirstQuest" }, Shown(t => t.questPool));
        Assert.Empty(Shown(t => t.convoPool));
        scene.Enter("map");
        scene.Enter("quest");
        Assert.Contains("Bram: I will join you.", Shown(t => t.convoPool));
        Assert.Contains("Bram - V:True U:False", Shown(t => t.characterPool));
        Assert.Equal(new[] { "Marsh/ThirdQuest" }, Shown(t => t.questPool));
        scene.Enter("cellar");
        Assert.Equal("Ayla: The cellar is open now.", Shown(t => t.convoPool)[1]);
    }

    [Fact]
    public void StartQuestAsksWhichOfSeveralAndNeedsOne()
    {
        foreach (string word in new[] { "hearth", "kitchen", "map", "quest", "quest" })
        {
            scene.Enter(word);
        }
        Assert.Equal(new[] { "SideQuest", "ThirdQuest" }, Scene.Texts(scene.alertMenu.optionPool));
        // This clicks optionPool.active[1], ThirdQuest; afterwards the prompt's buttons are gone
        // and only SideQuest remains available.
        scene.Enter("2");
        Assert.Empty(scene.alertMenu.optionPool.active);
        Assert.Equal(new[] { "Marsh/SideQuest" }, Shown(t => t.questPool));
        StringWriter errors = new StringWriter();
        // Output is captured because Scene.Run prints callback exceptions; an empty capture shows
        // that starting a quest with none available raised nothing.
        Console.SetOut(errors);
        GlobalGameData.I.avatarData.availableExpeditions.Clear();
        scene.Enter("quest");
        Assert.Empty(errors.ToString());
    }

    [Fact]
    public void AutoAdvanceVisitsRoomsUntilQuietThenStartsAQuest()
    {
        ToggleButton button = scene.tester.autoAdvanceButton;
        button.Click();
        Assert.False(button.interactable);
        // Clicking raises onConfirm directly rather than through Enter, so the queued work runs
        // only at the Run call; this second click meets a button that is not interactable and
        // raises nothing.
        button.Click();
        scene.Run();
        Assert.True(button.interactable);
        Assert.Empty(scene.alertMenu.optionPool.active);
        Assert.Equal(new[] { "Marsh/SideQuest", "Marsh/ThirdQuest" }, Shown(t => t.questPool));
        Assert.Equal(new[] { "<b><color=white>BridgeArrive/BridgeArrival (Story)</color></b>", "Bram: I will join you.", "<b><color=white>VictoryEvent/VictoryFeast (Story)</color></b>", "Ayla: Another quest awaits." }, Shown(t => t.convoPool));
    }
}

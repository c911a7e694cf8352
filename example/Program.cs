// The Unity player's part: builds the scene, runs queued work as the player loop, clicks buttons by word.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using BeastBreaker;
using BeastBreaker.Save;
using Galnefen;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;

/// <summary>
/// Serves as the SynchronizationContext for the game code: posted continuations wait in a queue and
/// run only when Run drains it, one at a time on the calling thread.
/// </summary>
public class Scene : SynchronizationContext
{
    public StoryTester tester = new StoryTester();
    public AlertMenu alertMenu = new AlertMenu { titleText = new TMP_Text(), messageText = new TMP_Text(), optionPool = new PrefabPool() };
    private Queue<(SendOrPostCallback, object)> work = new Queue<(SendOrPostCallback, object)>();

    public Scene()
    {
        // Every public StoryTester field of a MonoBehaviour type gets a fresh instance, so the
        // buttons, pools and texts read by Enter and Print exist.
        foreach (FieldInfo field in typeof(StoryTester).GetFields().Where(f => typeof(MonoBehaviour).IsAssignableFrom(f.FieldType)))
        {
            field.SetValue(tester, Activator.CreateInstance(field.FieldType));
        }
        tester.newGameSaveAsset = Addressables.LoadAssetAsync<BBSaveAsset>("NewGame").WaitForCompletion();
        // Installed before Awake and Start run, so continuations they post land in this queue.
        SetSynchronizationContext(this);
        MonoBehaviour[] behaviours = { new BBToolbox { alertMenu = alertMenu }, tester };
        // Awake runs on every behaviour before any Start, and BBToolbox comes first so BBToolbox.I
        // is set before the tester's own Awake.
        foreach (string message in new[] { "Awake", "Start" })
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(behaviour, null);
            }
        }
        Run();
    }

    public override void Post(SendOrPostCallback callback, object state)
    {
        work.Enqueue((callback, state));
    }

    public void Run()
    {
        // Work posted by a callback during the loop runs in the same call; an exception is printed
        // and the remaining work still runs.
        while (work.Count > 0)
        {
            (SendOrPostCallback callback, object state) = work.Dequeue();
            try
            {
                callback(state);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
    }

    // A number clicks that option of the open prompt, counted from 1; a word clicks its button.
    public void Enter(string word)
    {
        Dictionary<string, ToggleButton> buttons = new Dictionary<string, ToggleButton>
        {
            ["hearth"] = tester.hearthButton, ["kitchen"] = tester.kitchenButton, ["forge"] = tester.forgeButton,
            ["cellar"] = tester.cellarButton, ["map"] = tester.mapButton, ["quest"] = tester.startQuestButton,
            ["auto"] = tester.autoAdvanceButton
        };
        // A non-number leaves option at 0 and picks the button table, where an unknown word
        // throws; "2" clicks optionPool.active[1].
        int.TryParse(word, out int option);
        (option > 0 ? (ToggleButton)alertMenu.optionPool.active[option - 1] : buttons[word]).Click();
        Run();
    }

    public static List<string> Texts(PrefabPool pool)
    {
        // Buttons contribute their caption and anything else must be a TMP_Text, or the cast
        // throws.
        return pool.active.Select(o => o is ToggleButton button ? button.caption.text : ((TMP_Text)o).text).ToList();
    }

    public void Print()
    {
        foreach (FieldInfo field in typeof(StoryTester).GetFields().Where(f => f.FieldType == typeof(PrefabPool)))
        {
            Console.WriteLine(field.Name + ":\n  " + string.Join("\n  ", Texts((PrefabPool)field.GetValue(tester))));
        }
        Console.WriteLine(tester.renownText.text);
        List<string> options = Texts(alertMenu.optionPool);
        // The prompt line is printed only while the alert menu has options, numbered from 1 to
        // match Enter.
        if (options.Count > 0)
        {
            Console.WriteLine($"{alertMenu.titleText.text} {alertMenu.messageText.text} " + string.Join(" ", options.Select((o, i) => $"{i + 1}. {o}")));
        }
    }

    public static void Main()
    {
        Scene scene = new Scene();
        scene.Print();
        string word;
        while ((word = Console.ReadLine()) != null)
        {
            scene.Enter(word.Trim());
            scene.Print();
        }
    }
}

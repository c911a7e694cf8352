/*
 * Shows a titled prompt with one pooled button per option and completes, when any button is
 * confirmed, with that option's zero-based index; the buttons are despawned only after the await
 * resumes.
 */
using System.Threading.Tasks;
using Galnefen;
using TMPro;
using UnityEngine;

namespace BeastBreaker
{
    public class AlertMenu : MonoBehaviour
    {
        public TMP_Text titleText;
        public TMP_Text messageText;
        public PrefabPool optionPool;

        public async Task<int> PromptOptions(string title, string message, string[] options)
        {
            TaskCompletionSource<int> choice = new TaskCompletionSource<int>();
            titleText.text = title;
            messageText.text = message;
            for (int i = 0; i < options.Length; i++)
            {
                int index = i;
                ToggleButton button = optionPool.Spawn<ToggleButton>();
                button.caption.text = options[i];
                // TrySetResult keeps the first choice, so later clicks before the despawn are
                // ignored.
                button.onConfirm += () => choice.TrySetResult(index);
            }
            int chosen = await choice.Task;
            optionPool.DespawnAll();
            return chosen;
        }
    }
}

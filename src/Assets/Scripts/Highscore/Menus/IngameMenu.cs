/*
 * Presents the current batch of answer choices on a row of math buttons and runs short timed
 * reward messages. UpdateResultButtons takes the next batch of tasks from the shared
 * MathTasksController and shows one, two or three buttons to match the batch size. It then hands
 * each active button one task. True-or-false batches keep their order, while other batches put the
 * correct task at a random position. UnlockDiamond and UnlockLevel are coroutines that open a
 * message, wait and close it again.
 */
using Assets.Scripts.Highscore.MathTasks;
using Assets.Scripts.Main.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main;

namespace Assets.Scripts.Highscore.Menus
{
    public class IngameMenu : Menu
    {
        public List<MathButton> MathButtons;
        public ProductMessage ProductMessage;
		public InfoMessageMenu InfoMessage;

        /// <summary>
        /// Makes every button display its full result and then activates the menu through the
        /// overload below.
        /// </summary>
        public void Open(bool showFullResult)
        {
            ShowFullResult();
			
            this.Open();
        }

        /// <summary>
        /// Only activates the object and does not call the base Open, so closeAction is not passed
        /// on.
        /// </summary>
        public override void Open(Action<bool> closeAction = null)
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides whole button objects, used when no tasks are left so stale tasks do not stay on
        /// screen.
        /// </summary>
        public void HideButtons()
        {
            foreach (MathButton mathButton in MathButtons)
            {
                mathButton.gameObject.SetActive(false);
            }
        }

        public void ShowFullResult()
        {
            foreach (MathButton mathButton in MathButtons)
            {
                mathButton.ShowFullResult();
            }
        }

        public void UpdateResultButtons()
        {
            // An empty batch hides every button and stops here; nothing below runs.
            List<MathTask> mathTasks = MathTasksController.Instance.Dequeue();
            if (mathTasks.Count == 0)
            {
                HideButtons();
                return;
            }

            // Correct task
            MathTask correctTask = mathTasks.First(t => t.IsCorrectTask);
            List<MathTask> wrongTasks = mathTasks.Where(t => !t.IsCorrectTask).ToList();

            // Only counts 1 to 3 are handled by the switch; any other count leaves the button
            // layout unchanged.
            int buttonCount = mathTasks.Count;
            UpdateButtonVisibility(buttonCount);

            // In this mode the batch order is kept: the nth active button gets mathTasks[n], so
            // there must be no more active buttons than tasks.
            if (correctTask.MathTaskType == MathTask.TaskType.CorrectOrWrong)
            {
                int count = 0;
                foreach (MathButton button in MathButtons.Where(mb => mb.gameObject.activeSelf))
                {
                    button.AddTask(mathTasks[count]);
                    count++;
                }
            }
            else
            {
                int i = 0;
                int j = 0;
                // The integer Range excludes its maximum, giving 0..buttonCount-1. With three
                // tasks and targetNumber 1, the second active button gets the correct task, and
                // the first and third get wrongTasks[0] and wrongTasks[1].
                int targetNumber = UnityEngine.Random.Range(0, buttonCount);
                foreach (MathButton button in MathButtons.Where(mb => mb.gameObject.activeSelf))
                {
                    if (targetNumber == i)
                    {
                        button.AddTask(correctTask);
                    }
                    else
                    {
                        button.AddTask(wrongTasks[j]);
                        j++;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// Layout by count: 1 shows only the middle button, 2 shows the outer pair and 3 shows all.
        /// MathButtons needs at least three entries.
        /// </summary>
        private void UpdateButtonVisibility(int buttonCount)
        {
            switch (buttonCount)
            {
                case 1:
                    MathButtons[0].Button.gameObject.SetActive(false);
                    MathButtons[1].Button.gameObject.SetActive(true);
                    MathButtons[2].Button.gameObject.SetActive(false);
                    break;
                case 2:
                    MathButtons[0].Button.gameObject.SetActive(true);
                    MathButtons[1].Button.gameObject.SetActive(false);
                    MathButtons[2].Button.gameObject.SetActive(true);
                    break;
                case 3:
                    MathButtons[0].Button.gameObject.SetActive(true);
                    MathButtons[1].Button.gameObject.SetActive(true);
                    MathButtons[2].Button.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Coroutine that the caller must start; the diamond message stays for two seconds.
        /// </summary>
        public IEnumerator UnlockDiamond(int amount)
        {
            ProductMessage.Open(amount, ProductMessage.ProductType.Diamond);

            yield return new WaitForSeconds(2);

            ProductMessage.Close();
        }

        /// <summary>
        /// Waits two seconds before the info message, then keeps it open for three.
        /// </summary>
        public IEnumerator UnlockLevel()
        {
            yield return new WaitForSeconds(2);

            InfoMessage.Open();

            yield return new WaitForSeconds(3);

            InfoMessage.Close();
        }
    }
}

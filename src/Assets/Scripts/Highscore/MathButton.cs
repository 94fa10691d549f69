/*
 * Binds one answer button to a MathTask. AddTask sets the button's label and makes a click fire
 * Player.Shot with that task.
 */
using Assets.Scripts.Highscore.MathTasks;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Highscore
{
	public class MathButton : MonoBehaviour
	{
		public Button Button;
		private Text _buttonText;
		private MathTask _currentTask;

		private void Awake()
		{
			Button = GetComponent<Button>();
			_buttonText = Button.GetComponentInChildren<Text>();
		}

		private void Update()
		{
		}

		public void AddTask(MathTask task)
		{
			_currentTask = task;
			// Removing old listeners keeps a reused button from firing shots for earlier tasks.
			Button.onClick.RemoveAllListeners();
			Button.onClick.AddListener(() => ButtonClicked(task));

			if (task.MathTaskMode == MathTask.TaskMode.PipeIsTask)
			{
                // In PipeIsTask mode the button shows the result, and in ButtonIsTask mode it
                // shows the task. In both cases newlines become spaces.
                _buttonText.text = task.ResultString.Replace("\n", " ").Replace('*', 'x').Replace('/', '÷');
			}
			else if (task.MathTaskMode == MathTask.TaskMode.ButtonIsTask)
			{
				_buttonText.text =
					task.TaskString.Remove(task.TaskString.Length - 1)
					.Replace("\n", " ")
					.Replace('*', 'x')
					.Replace('/', '÷');
			}
		}

		public void ShowFullResult()
		{
			if (_currentTask == null)
			{
				return;
			}

			// Only LastResult tasks reveal TaskStringOriginal; other task types, or no task at
			// all, leave the label unchanged.
			if (_currentTask.MathTaskType == MathTask.TaskType.LastResult)
			{
				_buttonText.text =
					_currentTask.TaskStringOriginal.Remove(_currentTask.TaskStringOriginal.Length - 1)
					.Replace("\n", " ")
					.Replace('*', 'x')
					.Replace('/', '÷');
			}
			
		}

		private void ButtonClicked(MathTask task)
		{
			Player.Shot(task);
		}
	}
}

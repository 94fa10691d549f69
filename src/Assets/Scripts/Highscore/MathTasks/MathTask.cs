/*
 * Plain data for one math task: its type, and whether the pipe or the button shows the task. It
 * also holds the operands, operators, result, display strings and a correctness flag.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Highscore.MathTasks
{
	public class MathTask
	{
		public enum TaskMode
		{
			PipeIsTask = 0,
			ButtonIsTask
		}

		public enum TaskType
		{
			Normal = 0,
			Questionmark = 1,
			Operator = 2,
			Greatest = 3,
			Smallest = 4,
			SameResult = 5,
			CorrectOrWrong = 6,
			LastResult = 7,
			Run = 8
		}

		public TaskType MathTaskType;

		public List<int> Numbers;
		public List<string> Operators;
		public int Result;
		public string TaskString;
		public string TaskStringOriginal;
		public string ResultString;

		public TaskMode MathTaskMode;

		public bool IsCorrectTask;

	    /// <summary>
	    /// Result, the strings and IsCorrectTask keep their default values until the caller sets
	    /// them.
	    /// </summary>
	    public MathTask(TaskType type, TaskMode mode)
		{
			MathTaskType = type;
			MathTaskMode = mode;
			Numbers = new List<int>();
			Operators = new List<string>();
		}
	}
}

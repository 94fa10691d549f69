/*
 * Drives one math label on a pipe. SetTask shows either the task or its result, and collisions
 * with shots decide whether the player scores or loses a life. A shot counts only when both its
 * task and this label's task are flagged correct. In that case the label explodes into a result
 * text, the result buttons refresh, a point is added and the parent Pipe is marked solved.
 */
using Assets.Scripts.Highscore.MathTasks;
using Assets.Scripts.Main;
using Assets.Scripts.World;
using UnityEngine;

namespace Assets.Scripts.Highscore
{
	public class Math : MonoBehaviour
	{
		public MathTask Task;
		private Animator _animator;
		private TextMesh _textMesh;
		private GameObject _textPrefab;
		private TextMesh _prefabTextMesh;
		private MeshRenderer _prefabMeshRenderer;
		private BoxCollider2D _boxCollider;
		private Color _taskColor;
		private Color _taskResolvedColor;
	    private Pipe _pipe;

        private void Awake()
		{
			_animator = gameObject.GetComponent<Animator>();
			GetComponentInChildren<MeshRenderer>().sortingLayerName = "MathTask";
			_textMesh = GetComponentInChildren<TextMesh>();

			// The ResultText prefab asset is changed in place (sorting layer here, text and color
			// in Explode), so each instance made from it picks up those values.
			_textPrefab = Resources.Load("Prefab/Game/ResultText") as GameObject;
			_prefabTextMesh = _textPrefab.GetComponent<TextMesh>();
			_prefabMeshRenderer = _textPrefab.GetComponent<MeshRenderer>();
			_prefabMeshRenderer.sortingLayerName = "Button";

			_boxCollider = gameObject.GetComponent<BoxCollider2D>();

			_taskColor = LevelController.TaskColor(GameController.CurrentLevel.World);
		    _pipe = GetComponentInParent<Pipe>();

            ColorUtility.TryParseHtmlString("#EA8830FF", out _taskResolvedColor);
		}

		private void Update()
		{
		}

		public void SetTask(MathTask task)
		{
			Task = task;
			SetText();
		}

		private void SetText()
		{
			_textMesh.color = _taskColor;
			if (Task.MathTaskMode == MathTask.TaskMode.PipeIsTask)
			{
				// Drops the last character and swaps * and / for display symbols, so for example
				// 12/3= becomes 12÷3.
				_textMesh.text = Task.TaskString.Remove(Task.TaskString.Length - 1).Replace('*', 'x').Replace('/', '÷');
			}
			else if (Task.MathTaskMode == MathTask.TaskMode.ButtonIsTask)
			{
				_textMesh.text = Task.ResultString;
			}
		}

		private void OnCollisionEnter2D(Collision2D collision)
		{
			if (collision.collider.tag.Contains("Shot"))
			{
				var shot = collision.collider.gameObject.GetComponent<Shot>();
				if (shot.task.IsCorrectTask && Task.IsCorrectTask)
				{
					Explode(Task.Result.ToString());
					GameUIController.IngameMenuInstance.UpdateResultButtons();

					ScoreController.AddPoint();
					shot.Collision("point");
					_pipe.Sloved = true;
				}
				else
				{
					shot.Collision("hit");
					Live.RemoveLive();
				}
			}
		}

		private void Explode(string result)
		{
			// Disabling the collider stops a second shot from scoring, or costing a life, on the
			// same label.
			_boxCollider.enabled = false;
			var pos = new Vector3();
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive(false);
				if (gameObject.tag == "Math")
				{
					// pos stays at the origin if this object has no children or its tag is not
					// Math.
					pos = gameObject.transform.position;
				}
			}

			if (_textPrefab != null)
			{
				_prefabTextMesh.text = result;
				_prefabTextMesh.color = _taskColor;
				_prefabTextMesh.color = _taskResolvedColor;
				_animator.SetTrigger("Explosion");

				var explosion = Instantiate(_textPrefab, pos, transform.rotation);
				explosion.transform.parent = gameObject.transform;
				// The result text is destroyed after the length of the animator's current state,
				// which is read right after the trigger is set.
				Destroy(explosion, _animator.GetCurrentAnimatorStateInfo(0).length);
			}
		}
	}
}

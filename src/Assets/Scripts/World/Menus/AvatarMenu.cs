/*
 * Lists every avatar as a selectable entry in a three-column grid, built once in Start before the
 * base setup. Picking an entry changes the user's avatar, calls the callback given to Open with
 * true, and closes the menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Main.UI;
using Assets.Scripts.Main;

namespace Assets.Scripts.World.Menus
{
	internal class AvatarMenu : WorldMenu
	{
		public Transform AvatarPrefab;
		public Transform AvatarHolder;

		float _AreaHeight = 730f;
		float _ScrollHeight = 0;

		float _ItemHeight = 240f;
		float _ItemWidth = 240f;
		/// <summary>
		/// Null unless the Open overload taking a callback set it; the base Open leaves it
		/// unchanged.
		/// </summary>
		System.Action<bool> CloseAction;

		public void Open( System.Action<bool> changed ) {
			this.CloseAction = changed;
			base.Open (null);
		}

		protected override void Start ()
		{
			SetAvatarList();
			base.Start ();
		}

		/// <summary>
		/// The grid has three columns, with the content height based on the number of rows, the
		/// last one counted even when it is not full.
		/// </summary>
		void SetAvatarList(){

			RectTransform contentLayoutSizeTransform = AvatarHolder.GetComponent<RectTransform>();

			// The row count uses integer division, (count + 2) / 3. For example, 7 avatars give 3
			// rows and a height of 240 * 3 + 20 = 740.
			_ScrollHeight = _AreaHeight;

			// Get height..
			_ScrollHeight = _ItemHeight * ( ( GenericSingletonClass< AvatarController >.Instance.Avatars.Count + 2 ) / 3 ) + 20;

			contentLayoutSizeTransform.anchoredPosition = new Vector2(0, -_ScrollHeight);
			contentLayoutSizeTransform.localPosition = new Vector2(0, -_ScrollHeight);
			contentLayoutSizeTransform.sizeDelta = new Vector2(-840, _ScrollHeight);

			// Starts half an item above the top, because the first entry (i % 3 == 0) steps down
			// one row before it is placed.
			Vector2 start = new Vector2(180, _ScrollHeight / 2 + _ItemHeight/2 );
			int i = 0;
			float x = start.x;

			foreach (Avatar avatar in GenericSingletonClass< AvatarController >.Instance.Avatars) {
				// Each new row resets x to the first column; the other two columns step right by
				// one item width.
				if( i % 3 == 0){
					start = new Vector2( start.x , start.y - _ItemHeight );
					start.x = x;
				} else {
					start = new Vector2( start.x + _ItemWidth , start.y );
				}

				Transform avatarRow = Instantiate( AvatarPrefab, start, Quaternion.identity);
				// Passing false keeps start as the entry's position relative to AvatarHolder.
				avatarRow.transform.SetParent(AvatarHolder, false);
				AvatarEntry avatarEntry = avatarRow.GetComponent<AvatarEntry>();
				avatarEntry.Init( avatar, SelectAvatar );

				i += 1;
			}
		}

		void SelectAvatar (string name)
		{
			UserController.ChangeAvatar(name);

			if(CloseAction != null)
				CloseAction(true);

			Close();
		}
	}
}

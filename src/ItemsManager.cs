using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items the player carries. ScreensManager takes them out before a scene load and gives them
/// back after it.
/// </summary>
public class ItemsManager : Singleton<ItemsManager> {

	protected ItemsManager() {}

	/// <summary>
	/// The game's items. No script of this project names one.
	/// </summary>
	public enum GAME_ITEMS {
	}

	private List<GAME_ITEMS> mItems = new List<GAME_ITEMS>();

	public GAME_ITEMS[] GetAllItems() {
		return mItems.ToArray();
	}

	public void ClearItems() {
		mItems.Clear();
	}

	/// <summary>
	/// Adds the items not carried yet.
	/// </summary>
	public void AddItems(GAME_ITEMS[] items) {
		for (int i = 0; i < items.Length; i++) {
			if (!mItems.Contains(items[i])) {
				mItems.Add(items[i]);
			}
		}
	}
}

/*
 * Runs the overview screen with its tabs and coin buttons. On appearing it selects the tab named
 * by an optional "tabIndex" bundle entry, then refreshes the quest handler.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using ACE.Monetization;

public class OverviewScreen : ACEMonoBehaviour, IACEScreen {
	[SerializeField] List<GameObject> m_Tabs;

	public void OnCoinsClickedPlus() {
		ACEDialogManager.Instance.GetDialog<CoinsDialog>().Show(1);
	}
	public void OnCoinsClickedBig() {
		ACEDialogManager.Instance.GetDialog<CoinsDialog>().Show(0);
	}

	public void OnScreenWillAppear(ACETransitionParameter transitionParam) {
		int navigationIndex = -1;
		if (transitionParam.Bundle.ContainsKey("tabIndex")) {
			navigationIndex = transitionParam.GetFromBundle<int>("tabIndex");
		}

		// Without the key, or with an index outside 0 to Count-1, no tab is clicked and the
		// current tab stays.
		if (navigationIndex >= 0 && navigationIndex < m_Tabs.Count) {
			// Sends OnClick to the tab's object as a tap would.
			m_Tabs[navigationIndex].SendMessage("OnClick");
		}
		WIQuestHandler.Instance.Refresh();
	}
	
	public void OnScreenDidAppear(ACETransitionParameter transitionParam) {
		
	}
	
	public void OnScreenWillDisappear(ACETransitionParameter transitionParam) {
		
	}
	
	public void OnScreenDidDisappear(ACETransitionParameter transitionParam) {
		
	}
}

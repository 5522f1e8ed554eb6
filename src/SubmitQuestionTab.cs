/*
 * Lets a user write a question as two texts and pay to submit it. Start and OnDestroy attach and
 * detach an inventory listener that re-binds the price button to the current write-question item.
 * On submit, the texts are checked for banned words, then for empty input, then for a network
 * connection. One of three buy dialogs is then chosen by Facebook login state and whether the user
 * has created a question before, with the shared LocalDB item's texts overwritten only while the
 * dialog is shown. A confirmed dialog leads to buySubmit, which needs a Facebook user id, buys the
 * item, normalizes and submits the texts and clears the inputs.
 */
using UnityEngine;
using System.Linq;

public class SubmitQuestionTab : ACEMonoBehaviour {

	[SerializeField]
	private UIInput m_GiftInput;
	[SerializeField]
	private UIInput m_CurseInput;
	[SerializeField]
	private BuyableItem m_BuyableButton;

	/// <summary>
	/// Words are matched case-insensitively as substrings of either text.
	/// </summary>
	[SerializeField]
	private string[] m_UnallowedWords = new string[0];

	private void Start()
	{
		// The button is re-bound only when the inventory changes, not here at start.
		WIInventory.OnInventoryItemsChange += WIInventory_OnInventoryItemsChange;
	}

	private void OnDestroy()
	{
		WIInventory.OnInventoryItemsChange -= WIInventory_OnInventoryItemsChange;
	}

	private void WIInventory_OnInventoryItemsChange(BuyableItems items)
	{
		m_BuyableButton.CellItem = items.BuyableWriteQuestion;
	}

	public void OnInfoClicked()
	{
		ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogFull>().Show(
			ACELocalizedString.GetString("dialog.info.create.title"), 
			ACELocalizedString.GetString("dialog.info.create.caption"), 
			ACELocalizedString.GetString("dialog.info.create.description"), 
           null);
	}

	public void OnSubmitQuestionClicked()
	{
		var gift = m_GiftInput.value;
		var curse = m_CurseInput.value;


		// Banned words are checked before emptiness, so a banned word in one text takes precedence
		// even when the other text is empty.
		if(ContainsUnallowedWords(gift) || ContainsUnallowedWords(curse))
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(
					ACELocalizedString.GetString("dialog.errorfeedback.unallowedwords.title"), 
                	ACELocalizedString.GetString("dialog.errorfeedback.unallowedwords.description"),
				   null);
		}
		else if(string.IsNullOrEmpty(gift) || string.IsNullOrEmpty(curse))
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(
					ACELocalizedString.GetString("dialog.errorfeedback.create.title"), 
                	ACELocalizedString.GetString("dialog.errorfeedback.create.description"),
				   null);
		}
		else if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(
                	ACELocalizedString.GetString("dialog.interneterror.title"),
					ACELocalizedString.GetString("dialog.interneterror.description"),
				   null);
		}
		else
		{
			// The branches below overwrite the texts of the shared LocalDB item to change the
			// dialog's wording, so the originals are saved first.
			var storedTitle = ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title;
			var storedCaption = ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption;
			var storedDescription = ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description;

			// Case 1, not logged in and no earlier question: after confirming, the Facebook action
			// must succeed before the purchase starts.
			if(!ACEMonoSingleton<WIFacebookHandler>.Instance.IsLoggedIn && !UserHandler.CurrentUser.HasCreatedQuestionBefore)
			{
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title = ACELocalizedString.GetString("dialog.createquestion.case1.title");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption = ACELocalizedString.GetString("dialog.createquestion.case1.caption");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description = ACELocalizedString.GetString("dialog.createquestion.case1.description");

				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion, 
				                                                                             ACELocalizedString.GetString("dialog.createquestion.case1.button"), 
				                                                                             (dialog, buttonIndex) =>
				{
					// Two events are posted whenever the dialog closes, both with case 1 and the
					// price; the second also records whether the buy button was chosen.
					ACEGAWrapper.PostEvent(new WIEvent.Dialog.SubmitQuestion(1, ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.SalePrice));
					ACEGAWrapper.PostEvent(new WIEvent.Dialog.SubmitQuestion(buttonIndex == 1, 1, ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.SalePrice));

					if (buttonIndex != 1){return;}

					ACEMonoSingleton<WIFacebookHandler>.Instance.PerformFBRequiredAction((success) => 
					 {
						if(success)
						{
							buySubmit(gift, curse);
						}
					});
				});
			}
			else if(ACEMonoSingleton<WIFacebookHandler>.Instance.IsLoggedIn && !UserHandler.CurrentUser.HasCreatedQuestionBefore)
			{
				// Case 2, logged in but no earlier question: a confirmed dialog goes straight to
				// the purchase.
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title = ACELocalizedString.GetString("dialog.createquestion.case2.title");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption = ACELocalizedString.GetString("dialog.createquestion.case2.caption");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description = ACELocalizedString.GetString("dialog.createquestion.case2.description");

				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion, 
				                                                                             ACELocalizedString.GetString("dialog.createquestion.case2.button"), 
				                                                                             (dialog, buttonIndex) =>
				{
					ACEGAWrapper.PostEvent(new WIEvent.Dialog.SubmitQuestion(2, ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.SalePrice));
					ACEGAWrapper.PostEvent(new WIEvent.Dialog.SubmitQuestion(buttonIndex == 1, 2, ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.SalePrice));

					if (buttonIndex != 1){return;}

					buySubmit(gift, curse);
				});
			}
			else
			{
				// Case 3, any user who has created a question before, logged in or not; this
				// dialog posts no analytics events.
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title = ACELocalizedString.GetString("dialog.createquestion.case3.title");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption = ACELocalizedString.GetString("dialog.createquestion.case3.caption");
				ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description = ACELocalizedString.GetString("dialog.createquestion.case3.description");

				ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<BuyItemDialog>().Show(ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion, 
				                                                                             ACELocalizedString.GetString("dialog.createquestion.case3.button"), 
				                                                                             (dialog, buttonIndex) =>
				{
					if (buttonIndex != 1){return;}

					buySubmit(gift, curse);
				});
			}

			// The saved texts are put back as soon as Show returns, before the user answers; the
			// callbacks above read only SalePrice.
			ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Title = storedTitle;
			ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Caption = storedCaption;
			ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion.Description = storedDescription;
		}
	}

	private void buySubmit(string gift, string curse)
	{
		// With no Facebook user id nothing is bought; this can happen in case 3 when the user is
		// not logged in.
		if(string.IsNullOrEmpty(FB.UserId))
		{
			ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(
						ACELocalizedString.GetString("dialog.fbidemptyerror.title"), 
                    	ACELocalizedString.GetString("dialog.fbidemptyerror.description"),
					   null);
		}
		else
		{
			// The purchase completes through a callback, and the texts are only normalized and
			// submitted after it succeeds.
			WIInventory.Buy(ACEMonoSingleton<LocalDB>.Instance.BuyableWriteQuestion, (success) =>
 			{
				if(success)
				{
					// For example, "  Can Fly " becomes "can fly.", while "Is Rich." becomes "is
					// rich." with no second period.
					gift = gift.Trim().ToLower();
					curse = curse.Trim().ToLower();

					gift = gift + (gift.EndsWith(".") ? string.Empty : ".");
					curse = curse + (curse.EndsWith(".") ? string.Empty : ".");

					ACEMonoSingleton<LocalDB>.Instance.SubmitQuestion(gift, curse);
					ACEMonoSingleton<ACEDialogManager>.Instance.GetDialog<MessageDialogLight>().Show(
							ACELocalizedString.GetString("dialog.successfeedback.create.title"), 
              				ACELocalizedString.GetString("dialog.successfeedback.create.description"),
							   null);
				
					// Inputs are cleared only after success, so a failed purchase leaves the texts
					// in place for another try.
					m_GiftInput.value = string.Empty;
					m_CurseInput.value = string.Empty;
				}
			});
		}
	}

	/// <summary>
	/// Returns on the first banned word found inside the lowered text; as a substring test, a
	/// banned "cat" also matches "concatenate".
	/// </summary>
	private bool ContainsUnallowedWords(string text)
	{
		text = text.ToLower();

		foreach(var word in m_UnallowedWords)
		{
			var unallowedWord = word.ToLower();
			if(text.Contains(unallowedWord))
			{
				Debug.LogError("Contained unallowed word: " + unallowedWord);
				return true;
			}
		}

		return false;
	}
}

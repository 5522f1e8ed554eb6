using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Questions of the chosen mode from the server, in a prepared queue; special questions are kept by
/// type so their answered state outlives each fetch, and they and the ids of the answered normal
/// questions are stored.
/// </summary>
public partial class LocalDB : ACEMonoSingleton<LocalDB>, IStorable
{
	List<Question> m_Questions = new List<Question>();
	string m_QueueModeId;
	Dictionary<Question.QuestionType, SpecialQuestion> m_SpecialQuestions = new Dictionary<Question.QuestionType, SpecialQuestion>();
	HashSet<string> m_AnsweredQuestionIds = new HashSet<string>();

	protected override void OnAwake()
	{
		base.OnAwake();
		ACEStorage.RegisterSavingListener(OnSave);
		ACEStorage.RegisterLoadedListener(OnLoad);
	}

	public void OnSave(string filename)
	{
		ACEStorage.SetValue(m_SpecialQuestions, "m_SpecialQuestions", this);
		ACEStorage.SetValue(m_AnsweredQuestionIds, "m_AnsweredQuestionIds", this);
	}

	public void OnLoad(string filename)
	{
		ACEStorage.GetAndSetValue("m_SpecialQuestions", this, ref m_SpecialQuestions);
		ACEStorage.GetAndSetValue("m_AnsweredQuestionIds", this, ref m_AnsweredQuestionIds);
	}

	public void PrepareQuestions(Action<bool> onFinished)
	{
		if (GameSettings.Instance.GameMode == null && Modes.Count == 0)
		{
			// An offline first start has no modes yet, so the shop data is downloaded again first.
			WIInventory.Refresh((success) => FetchQuestions(onFinished));
			return;
		}
		FetchQuestions(onFinished);
	}

	public void GetNextQuestion(Action<Question> onQuestion)
	{
		Question question = TakeQuestion();
		if (question != null)
		{
			onQuestion(question);
			return;
		}
		FetchQuestions((success) => onQuestion(success ? TakeQuestion() : null));
	}

	public void DidAnswerQuestion(Question question, bool answer)
	{
		SpecialQuestion special = question as SpecialQuestion, kept;
		if (special == null) m_AnsweredQuestionIds.Add(question.Id);
		else if (m_SpecialQuestions.TryGetValue(special.Type, out kept) && kept != special)
		{
			// MainScreen's restored question is a copy of the kept one.
			kept.HasAnsweredYes |= special.HasAnsweredYes;
			kept.HasAnsweredNo |= special.HasAnsweredNo;
		}
		User.Statistics stats = UserHandler.CurrentUser.Stats;
		stats.AddAnswer(question, answer);
		ShowAchievement(stats.YesCount + stats.NoCount);
	}

	public void SubmitAnswer(Question question, bool answer, QuestionAnswerAndVote.VoteType vote)
	{
		Server.submitAnswer(new QuestionAnswerAndVote { QuestionId = question.Id, Answer = answer, Vote = vote }, (success) =>
		{
			if (!success) Debug.LogWarning("Could not submit the answer to " + question.Id);
		});
		ACEGAWrapper.PostEvent(new WIEvent.Game.Vote(question, GameSettings.Instance.GameMode));
		ACEGAWrapper.PostEvent(new WIEvent.Game.Vote(question, GameSettings.Instance.GameMode, vote));
	}

	void FetchQuestions(Action<bool> onFinished)
	{
		if (GameSettings.Instance.GameMode == null)
		{
			// First run: the free mode is chosen before the first answer.
			GameSettings.Instance.GameMode = Modes.Find((free) => free.IsPurchased);
		}
		BuyableMode mode = GameSettings.Instance.GameMode;
		if (mode == null)
		{
			onFinished(false);
			return;
		}
		Server.getQuestions(mode.Id, (success, questions) =>
		{
			// A list with no unanswered normal question leaves the queue empty: the mode is played through.
			if (success && questions.Exists((q) => q.Type == Question.QuestionType.Normal && !m_AnsweredQuestionIds.Contains(q.Id)))
			{
				m_QueueModeId = mode.Id;
				foreach (Question question in questions)
				{
					m_Questions.Add(question.Type == Question.QuestionType.Normal ? question : KeepSpecialQuestion((SpecialQuestion)question));
				}
			}
			onFinished(success);
		});
	}

	SpecialQuestion KeepSpecialQuestion(SpecialQuestion question)
	{
		SpecialQuestion kept;
		if (!m_SpecialQuestions.TryGetValue(question.Type, out kept))
		{
			m_SpecialQuestions[question.Type] = question;
			return question;
		}
		kept.Reload(question);
		kept.Settings = question.Settings;
		return kept;
	}

	/// <summary>
	/// Takes the first queued question; a queue fetched for another mode gives way, and answered
	/// normal questions and completed special questions are dropped.
	/// </summary>
	Question TakeQuestion()
	{
		BuyableMode mode = GameSettings.Instance.GameMode;
		if (mode == null || mode.Id != m_QueueModeId) m_Questions.Clear();
		while (m_Questions.Count > 0)
		{
			Question question = m_Questions[0];
			m_Questions.RemoveAt(0);
			SpecialQuestion special = question as SpecialQuestion;
			if (special == null ? !m_AnsweredQuestionIds.Contains(question.Id) : !special.IsCompleted) return question;
		}
		return null;
	}

	void ShowAchievement(int answerCount)
	{
		List<int> thresholds = MiscSettings.AchievementThresholds;
		List<int> rewards = MiscSettings.AchievementRewards;
		int level = thresholds.IndexOf(answerCount);
		if (level < 0) return;
		int next = Math.Min(level + 1, thresholds.Count - 1);
		ACEDialogManager.Instance.GetDialog<AchievementDialog>().Show(level + 1, thresholds[level], thresholds[next], rewards[level], rewards[next]);
	}
}

/*
 * Extends Question with per-player answer flags and SpecialSettings that decide when the question
 * is finished. Reload copies text, type, vote data and Group from another Question. It keeps this
 * object's Settings, answer flags, ModeIds and Uid.
 */
using UnityEngine;

[System.Serializable]
public class SpecialQuestion : Question
{
	public SpecialQuestion()
	{
	}

	public SpecialSettings Settings { get; set; }

	public bool HasAnsweredYes { get; set; }

	public bool HasAnsweredNo { get; set; }

	public bool IsCompleted
	{
		get
		{ 
			// Settings must be non-null here. The question is complete when it is inactive, or
			// when the stopping answer has been given; for example, StopAfterYes together with
			// HasAnsweredYes is enough.
			return 
			(Settings.StopAfterYes && HasAnsweredYes) || 
			(Settings.StopAfterNo && HasAnsweredNo) ||
			(!Settings.IsActive);
		}
	}

    public void Reload(Question question)
    {
        this.Id = question.Id;
        this.Gift = question.Gift;
        this.Curse = question.Curse;
        this.CreatedBy = question.CreatedBy;
        this.Type = question.Type;
        this.YesCount = question.YesCount;
        this.NoCount = question.NoCount;
        this.IsApproved = question.IsApproved;
        this.Extra = question.Extra;
        this.YesReward = question.YesReward;
        this.NoReward = question.NoReward;
        this.Group = question.Group;
    }

	[System.Serializable]
	public class SpecialSettings
	{
		public Question.QuestionType Type;
		public bool IsActive;
		public bool StopAfterYes;
		public bool StopAfterNo;
	}
}
